/*
 * Requires an AudioSource on its GameObject; its Start and Update methods are empty.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class KPlayerSound : MonoBehaviour {
    void Start () {
    
    }
    
    void Update () {
    
    }
}
