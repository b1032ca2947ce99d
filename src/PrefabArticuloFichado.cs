/*
 * Holds one double subtotal for an item, hidden from the Inspector.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class PrefabArticuloFichado : MonoBehaviour
{
    [HideInInspector] public double subtotal;
}
