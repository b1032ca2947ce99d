/*
 * Shows a modal error built from a prefab. MostrarErrorDuplicado places a new panel under the
 * canvas, hides the caller's panel, fills in the title and message, and wires the close button.
 * Closing destroys the error panel and reactivates the caller's panel, so the user goes back to it
 * as it was left.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorDuplicados : MonoBehaviour
{
    public GameObject prefabPanelError;
    public Canvas canvas;

    public void MostrarErrorDuplicado(string titulo, string error, GameObject panelAnterior)
    {
        GameObject nuevoPanelError = Instantiate(prefabPanelError);
        nuevoPanelError.transform.SetParent(canvas.transform, false);

        panelAnterior.SetActive(false);
        nuevoPanelError.SetActive(true);

        // The prefab must hold a Text at child 1, a Button at child 2 and a Text at child 3, or
        // these lookups fail.
        var errortitulo = nuevoPanelError.transform.GetChild(1).GetComponent<Text>();
        var errorBtn = nuevoPanelError.transform.GetChild(2).GetComponent<Button>();
        errortitulo.text = "Error: " + titulo;
        errorBtn.onClick.RemoveAllListeners();
        errorBtn.onClick.AddListener(() => CerrarPanelError(panelAnterior, nuevoPanelError));

        var errorMensaje = nuevoPanelError.transform.GetChild(3).GetComponent<Text>();
        errorMensaje.text = error;
    }

    private void CerrarPanelError(GameObject panelAnterior, GameObject prefab)
    {
        // The error panel is hidden and destroyed, so closed errors do not pile up under the
        // canvas.
        prefab.SetActive(false);
        Destroy(prefab);
        panelAnterior.SetActive(true);
    }
}
