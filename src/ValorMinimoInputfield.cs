/*
 * Keeps the InputField on the same GameObject at or above a floor of 1: when editing ends, empty,
 * unparsable or smaller entries are replaced with the floor's text, while parsable values of at
 * least 1 are left as typed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValorMinimoInputfield : MonoBehaviour
{
    private float valorMinimo = 1;

    private InputField inputField;

    void Awake()
    {
        inputField = GetComponent<InputField>();
    }

    void Start()
    {
        
        if (inputField == null)
        {
            Debug.Log("Inputfield no vinculado correctamente.");
            return;
        }
        inputField.onEndEdit.AddListener(OnInputFieldEndEdit);
    }

    private void OnInputFieldEndEdit(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            inputField.text = valorMinimo.ToString();
            return;
        }

        // For example, "0.5" parses to 0.5, which is below 1, so the field is reset to "1".
        if (float.TryParse(value, out float result))
        {
            if (result < valorMinimo)
            {
                inputField.text = valorMinimo.ToString();
            }
        }
        else
        {
            inputField.text = valorMinimo.ToString();
        }
    }
}
