using UnityEngine;

/// <summary>
/// ロックされたページの表示
/// </summary>
public class LockPage : MonoBehaviour
{
	/// <summary>
	/// 解除アニメーションを開始する
	/// </summary>
	public void StartUnlockAnima()
	{
	}
}
