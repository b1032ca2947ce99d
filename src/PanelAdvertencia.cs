/*
 * Shows a warning panel by activating its own GameObject. Closing it through its button hides it
 * and clears the title and description, so they stay empty until filled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAdvertencia : MonoBehaviour
{
    public Text tituloPanel;
    public Text descripcionPanel;
    
    public Button cerrarPanelBtn;

    void Start(){
        cerrarPanelBtn.onClick.AddListener(CerrarPanelAdvertencia);
    }

    public void AbrirPanelAdvertencia(){
        this.gameObject.SetActive(true);
    }
    void CerrarPanelAdvertencia(){
        this.gameObject.SetActive(false);
        ReiniciarCampos();
    }
    void ReiniciarCampos(){
        tituloPanel.text = "";
        descripcionPanel.text = "";
    }
}
