using UnityEngine;

/// <summary>
/// The second boss: it has Boss1's enterTime and strafeTime and moves the same way.
/// </summary>
public class Boss2 : Boss1 {
}
