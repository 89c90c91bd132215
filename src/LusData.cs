/*
 * Scene data carrying a level and unit; the empty constructor leaves both at 0.
 */
using SS.Scene;


public class LusData : Data
{
	public int level;
	public int unit;

	public LusData(int level, int unit)
	{
		this.level = level;
		this.unit = unit;
	}

	public LusData()
	{
	}
}
