/*
 * Clamps the InputField on the same object to at most 100 when editing ends. Empty or non-numeric
 * text becomes 100, numbers above 100 become 100, and anything else, including negatives, is kept
 * as typed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValorMaximoInputfield : MonoBehaviour
{
    private float valorMaximo = 100f;
    private InputField inputField;

    void Awake()
    {
        inputField = GetComponent<InputField>();
    }

    /// <summary>
    /// The listener is added in Start, after Awake has fetched the component; a missing InputField
    /// only logs a message and leaves the field unclamped.
    /// </summary>
    void Start()
    {
        if (inputField == null)
        {
            Debug.Log("Inputfield no vinculado correctamente.");
            return;
        }

        // Escuchar el fin de la edición del Inputfield.
        inputField.onEndEdit.AddListener(OnInputFieldEndEdit);
    }

    /// <summary>
    /// Examples: '' gives '100', 'abc' gives '100', '150' gives '100', and '-5' stays as typed.
    /// </summary>
    private void OnInputFieldEndEdit(string value)
    {
        // Verificar si el Inputfield está vacío y asignarle el valor máximo.
        if (string.IsNullOrEmpty(value))
        {
            inputField.text = valorMaximo.ToString();
            return;
        }

        // Convertir el valor del Inputfield a float.
        if (float.TryParse(value, out float parsedValue))
        {
            // Verificar si el valor excede el valor máximo.
            if (parsedValue > valorMaximo)
            {
                // Ajustar el valor del Inputfield al valor máximo.
                inputField.text = valorMaximo.ToString();
            }
        }
        else
        {
            // Si el valor ingresado no es un número, asignarlo a valor maximo.
            inputField.text = valorMaximo.ToString();
        }
    }
}
