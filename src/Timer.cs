/*
 * Counts a round's time down, showing the rounded seconds in text and on a slider. Below 3 seconds
 * it plays an animation and a repeating time-up sound, and below 2 it shows a warning object.
 * SetTime starts a new round by unpausing and resizing the slider. At zero, onTimeUp fires and
 * Pause stops the animation, the warning and the sound coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_ClockText;
    [SerializeField] private UnityEngine.UI.Slider m_Slider;
    [SerializeField] private Animation m_Animation;
    [SerializeField] private GameObject m_TimeWarning;

    private float m_CountdownTime = 10;
    private bool m_IsPause = false;
    
    public Action onTimeUp;
    
    // Update is called once per frame
    void Update()
    {
        if (!m_IsPause)
        {
            m_CountdownTime -= Time.deltaTime;
            // Clamping at 0 keeps the text and slider from going negative and lets the zero check
            // below match exactly.
            m_CountdownTime = Mathf.Clamp(m_CountdownTime, 0, int.MaxValue);
            m_ClockText.text = Mathf.RoundToInt(m_CountdownTime).ToString();
            m_Slider.value = m_CountdownTime;
            
            if (m_CountdownTime<3 && !m_Animation.isPlaying)
            {
                StartCoroutine(CoPlayTimeUpSfx());
                m_Animation.Play();
            }
            if(m_CountdownTime<2 && !m_TimeWarning.activeSelf) m_TimeWarning.SetActive(true);
            
            if (m_CountdownTime <= 0)
            {
                onTimeUp?.Invoke();
                // Pausing here stops onTimeUp from firing again on later frames.
                Pause();
            }
        }
    }

    public int GetTime()
    {
        return Mathf.RoundToInt(m_CountdownTime);
    }

    public void SetTime(float time)
    {
        UnPause();
        m_CountdownTime = time;
        // The slider's maximum equals the full time, so the bar starts full and empties toward
        // zero.
        m_Slider.maxValue = time;
        m_ClockText.text = Mathf.RoundToInt(m_CountdownTime).ToString();
    }

    public void Pause()
    {
        m_IsPause = true;
        m_Animation.Stop();
        m_TimeWarning.SetActive(false);
        StopAllCoroutines();
    }
    public void UnPause()
    {
        m_IsPause = false;
    }

    IEnumerator CoPlayTimeUpSfx()
    {
        // Plays the sound every half second until Pause calls StopAllCoroutines.
        for (; ; )
        {
            yield return new WaitForSeconds(.5f);
            AudioManager.instance.PlaySfx("sfx_timeup", 1f);
        }
    }
}
