/*
 * Replaces the sibling Text's content with the localized string for a serialized key each time the
 * component is enabled, and can upper-case the result. OnEnable caches the Text and calls
 * Localize. MainMenuController.LocalizeUITexts re-runs it by toggling the component off and on.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour
{
    [SerializeField]
    private string key;

    [SerializeField]
    private bool isUpperCase;

    [SerializeField]
    private bool debugMode = false;

    private Text m_Text;

    /// <summary>
    /// Set only when the key is missing from the table, which stops later enables from retrying. A
    /// successful localization leaves it false, so every re-enable refreshes the text.
    /// </summary>
    private bool islocalized = false;
    // Use this for initialization
    private void Start()
    {
        // OnEnable runs before Start on first activation, so the first Localize still sees the
        // serialized debugMode value; only later re-enables see false.
        this.debugMode = false;

    }

    private void OnEnable()
    {
        if (this.m_Text == null)
        {
            this.m_Text = base.GetComponent<Text>();
        }

        //Translate our text component
        if (!islocalized)
            this.Localize();
    }


    private void Localize()
    {
        if (key.Length == 0)
        {
            D.Warn("Unable to localize text, Key is empty at game object:" + this.gameObject.name);
            return;
        }

        if (this.m_Text != null && key != null)
        {
            Debug.Log("Localizing Text: " + this.key);

            string localText = ObriTro.Service.Get<LocalizationService>().GetLocalizedText(this.key, gameObject);


            if (localText.Length > 0)
            {
                //this key does not exist in the localization table
                if (localText == this.key)
                {
                    // In debug mode the raw key is shown so untranslated labels stand out;
                    // otherwise the Text keeps its authored content.
                    if (this.debugMode)
                        this.m_Text.text = localText;

                    this.islocalized = true;

                    D.Warn("Key does not exist in localization: " + key);
                }
                else
                {
                    m_Text.text = localText;

                    if (this.isUpperCase)
                    {
                        m_Text.text = m_Text.text.ToUpper();
                    }

                    D.Log("Text has been localized: " + key);
                }
            }
            else
            {
                D.Warn("Unable to localize text: " + key);
            }                

        }
        else
        {
            Debug.Log("Text component is null");
        }
    }


    private void Update()
    {
       
    }
}
