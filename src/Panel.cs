using UnityEngine;

/// <summary>
/// Marks the root of a panel, background or popup; PanelManager finds it by its object name.
/// </summary>
public class Panel : MonoBehaviour
{
}
