using UnityEngine;

/// <summary>
/// Kanji Sphere
/// </summary>
public class KanjiSphere : MonoBehaviour
{
	/// <summary>
	/// Kanji line
	/// </summary>
	public int line { get; set; }
	
	/// <summary>
	/// Kanji index
	/// </summary>
	public int index { get; set; }

	/// <summary>
	/// Player is inside index last node
	/// </summary>
	public bool insideLastNode { get; protected set; }

	/// <summary>
	/// Reset all, make ready to check collision
	/// </summary>
	public void ResetAll()
	{
		line = 0;
		index = 0;
		insideLastNode = false;
	}

	/// <summary>
	/// On fixed update
	/// </summary>
	void FixedUpdate()
	{
		// Cleared every physics step so that the flag stays true only while a trigger keeps
		// setting it after this.
		insideLastNode = false;
	}

	/// <summary>
	/// On trigger
	/// </summary>
	/// <param name="other">Collider.</param>
	void OnTriggerStay(Collider other)
	{
		KanjiNode node = other.GetComponent<KanjiNode>();
		// Only the node that is expected next on the current line counts, so nodes must be passed
		// in order.
		if(node != null && node.line == line && node.index == index)
		{
			// Reaching the last node sets the flag instead of advancing, so index stays on the
			// last node.
			if(node.isLast) insideLastNode = true;
			else ++index;
		}
	}
}
