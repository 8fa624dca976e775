/*
 * Plays a cat gimmick that starts a new game. InitiateCat plays a sound and hides the mesh; after
 * 0.425 seconds the cat appears and moves horizontally each frame. Once its x position passes -0.3
 * while going left, or passes 0.3, StartFunction forces a new game.
 */
using UnityEngine;
using ObriTro;

public class RunningCatScript : MonoBehaviour {
    [SerializeField] private float m_MoveSpeed;
    private SceneStarter m_SceneStarter;

    private bool m_StartActivated;
    private bool m_GoLeft;
    private bool m_Run;

    [SerializeField] private MeshRenderer m_MeshRenderer;

    public void InitiateCat() {
        m_StartActivated = false;
        m_GoLeft = true;
        m_Run = false;
        Service.Get<SoundService>().PlayOneShot("gimmickcatSFX");
        m_MeshRenderer.enabled = false;
        Invoke("RunCat", 0.425f);
    }

    private void RunCat() {
        m_MeshRenderer.enabled = true;
        m_Run = true;
    }

    private void Update() {
        //move the cat
        if (m_Run) {
            transform.Translate(new Vector2(m_GoLeft ? -m_MoveSpeed * Time.deltaTime : m_MoveSpeed * Time.deltaTime, 0));
        }

        // After the first crossing, m_StartActivated stops the check, so each InitiateCat leads to
        // at most one new-game call.
        if (!m_StartActivated) {
            if (m_GoLeft) {
                Vector3 tCameraPos = transform.position;
                if (tCameraPos.x < -0.3f) {
                    StartFunction();
                    return;
                }
            }
            if (transform.position.x > 0.3f) {
                StartFunction();
            }
        }
    }

    private void StartFunction() {
        m_StartActivated = true;
        SceneStarter.Instance.ForceStartNewGame();
    }
}
