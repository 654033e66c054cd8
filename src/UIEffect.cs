using UnityEngine;

/// <summary>
/// Scene reference held by UI; it has no behaviour of its own.
/// </summary>
public class UIEffect : MonoBehaviour
{
}
