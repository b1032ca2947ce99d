/*
 * Turns a password into a fixed-length text digest: its UTF-8 bytes go through SHA-256 (32 bytes)
 * and then Base64, which always yields 44 characters. The login query compares stored passwords
 * against this exact form.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class HasheoDeContrasena : MonoBehaviour
{

    public string HashearContrasena(string contrasena)
    {
        // Convertir la contraseña a bytes.
        byte[] bytesContrasena = Encoding.UTF8.GetBytes(contrasena);

        // Crear instancia de SHA256.
        SHA256 sha256 = SHA256.Create();

        // Calcular hash.
        byte[] bytesHash = sha256.ComputeHash(bytesContrasena);

        // Convertir hash a string.
        string hashString = System.Convert.ToBase64String(bytesHash);

        return hashString;
    }
}
