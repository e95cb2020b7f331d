using UnityEngine;

/// <summary>The object the platform SDK calls back on when the player switches accounts.</summary>
public class AccountSwitcher : MonoBehaviour
{
}
