/*
 * Binds a TextMeshPro text to an entry of a Unity Localization string table. Awake reuses or adds
 * a LocalizeStringEvent, points it at the table and key, and writes each translated string into
 * the text. Enabling the object refreshes the string, and SetKey swaps the entry at runtime.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Tables;

[RequireComponent(typeof(TMP_Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string tableReference = "MyLocalizationTable";
    [SerializeField] private string entryKey;
    
    private TMP_Text textComponent;
    private LocalizeStringEvent localizeEvent;
    
    void Awake()
    {
        textComponent = GetComponent<TMP_Text>();

        // An existing LocalizeStringEvent on the object is reused rather than adding a second one.
        localizeEvent = gameObject.GetComponent<LocalizeStringEvent>();
        if (localizeEvent == null)
        {
            localizeEvent = gameObject.AddComponent<LocalizeStringEvent>();
        }

        localizeEvent.StringReference.TableReference = tableReference;
        localizeEvent.StringReference.TableEntryReference = entryKey;

        localizeEvent.OnUpdateString.AddListener(OnStringUpdated);
    }
    

    void OnEnable()
    {
        localizeEvent?.RefreshString();
    }
    
    void OnStringUpdated(string translatedText)
    {
        textComponent.text = translatedText;
    }

    /// <summary>
    /// Updates both the stored key and the live reference, then refreshes so the new translation
    /// appears at once.
    /// </summary>
    public void SetKey(string newKey)
    {
        entryKey = newKey;
        localizeEvent.StringReference.TableEntryReference = newKey;
        localizeEvent.RefreshString();
    }
    
    void OnDestroy()
    {
        // Removes the listener so the event no longer writes to this component after it is
        // destroyed.
        if (localizeEvent != null)
        {
            localizeEvent.OnUpdateString.RemoveListener(OnStringUpdated);
        }
    }
}
