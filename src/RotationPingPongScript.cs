/*
 * Sways the object about the z axis by amplitude times the sine of a phase, which grows by frame
 * time scaled by m_AdditionalMagnitude, and can play a sound at each turning point.
 */
using UnityEngine;
using ObriTro;

public class RotationPingPongScript : MonoBehaviour {
    private const float halfPI = Mathf.PI / 2;
    [SerializeField] private float m_AdditionalMagnitude;
    [SerializeField] private bool isPlaySound;
    [SerializeField] private float m_Amplitude;
    private float m_DeltaTime = 0f;

    void Update() {
        float prevTime = m_DeltaTime;
        m_DeltaTime += Time.deltaTime * m_AdditionalMagnitude;
        if (isPlaySound)
        {
            if (SceneStarter.Instance.m_isLoadingDone)
            {
                // (phase + π/2) mod π drops when the phase passes π/2 + kπ, where the sine peaks;
                // the phase mod 2π then picks one sound for each side.
                if (((m_DeltaTime + halfPI) % Mathf.PI) < ((prevTime + halfPI) % Mathf.PI))
                {
                    if ((m_DeltaTime % (2 * Mathf.PI)) > Mathf.PI)
                        Service.Get<SoundService>().PlayOneShot("chandelier");
                    else
                        Service.Get<SoundService>().PlayOneShot("chandelier2");
                }
            }
        }
        //just for ease of setting in-game, a set of sin value is defined from -1 to 1, use amplitude to set the range
        transform.rotation = Quaternion.Euler(0f, 0f, m_Amplitude * Mathf.Sin(m_DeltaTime));
    }

    public void ToggleSound()
    {
        if(isPlaySound != !isPlaySound)
        {
            isPlaySound = !isPlaySound;
        }
    }
}
