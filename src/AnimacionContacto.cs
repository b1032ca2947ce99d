/*
 * Plays the animator state "RRSS-Inicio-Abrir" on the assigned animator whenever MostrarContacto
 * is called.
 */
using UnityEngine;

public class AnimacionContacto : MonoBehaviour
{
    public Animator contactoAnimator;

    public void MostrarContacto()
    {
        contactoAnimator.Play("RRSS-Inicio-Abrir");
    }
}
