/*
 * Plays m_Frames on the Image of the same object, one frame every m_SecondsForNextFrame seconds,
 * and starts over each time the component is enabled. Forward playback either loops or runs once;
 * reverse playback always runs once, from the last frame to the first. When a single pass ends,
 * the component disables itself, so enabling it again replays the animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIFrameByFrameAnimation : MonoBehaviour
{
    [SerializeField]
    Sprite[] m_Frames;
    [SerializeField]
    float m_SecondsForNextFrame;
    int m_CurrentFrame;
    Image m_Image;
    public bool m_isReverse;
    public bool m_isLooping;

    void OnEnable()
    {
        if (m_Image == null)
        {
            m_Image = gameObject.GetComponent<Image>();
        }
        // Stopping by name first keeps only one playback running if OnEnable fires again.
        StopCoroutine("AnimationProcess");
        StartCoroutine("AnimationProcess");
    }

    IEnumerator AnimationProcess()
    {
        if (!m_isReverse)
        {
            if (m_isLooping)
            {
                m_CurrentFrame = 0;
                UpdateFrame(m_CurrentFrame);
                while (true)
                {
                    yield return new WaitForSeconds(m_SecondsForNextFrame);
                    if (m_CurrentFrame < m_Frames.Length - 1)
                    {
                        m_CurrentFrame++;
                    }
                    else
                    {
                        m_CurrentFrame = 0;
                    }
                    UpdateFrame(m_CurrentFrame);
                }
            }
            else
            {
                // Example for one forward pass: 4 frames at 0.1 s show frame 0 at once and frame 3
                // at 0.3 s, and the component disables at 0.4 s, after the last frame has been
                // shown for one interval.
                m_CurrentFrame = 0;
                UpdateFrame(m_CurrentFrame);
                while (true)
                {
                        yield return new WaitForSeconds(m_SecondsForNextFrame);
                        if (m_CurrentFrame < m_Frames.Length - 1)
                        {
                            m_CurrentFrame++;
                        }
                        else
                        {
                            break;
                        }
                        UpdateFrame(m_CurrentFrame);
                }
            }
        }
        else
        {
            // Reverse ignores m_isLooping. m_Frames must hold at least one frame, or the first
            // UpdateFrame indexes out of range.
            m_CurrentFrame = m_Frames.Length-1;
            UpdateFrame(m_CurrentFrame);
            while (true)
            {
                yield return new WaitForSeconds(m_SecondsForNextFrame);
                if (m_CurrentFrame != 0)
                {
                    m_CurrentFrame--;
                }
                else
                {
                    break;
                }
                UpdateFrame(m_CurrentFrame);
            }
        }
        // Only the single-pass branches reach this line.
        this.enabled = false;
    }
                                           
    private void UpdateFrame(int _WhichFrame)
    {
        m_Image.sprite = m_Frames[_WhichFrame];
    }
}
