using UnityEngine;

/// <summary>
/// ロックされたページの表示
/// </summary>
public class LockPage : MonoBehaviour
{
	/// <summary>
	/// 解除アニメーションのトリガー名
	/// </summary>
	private const string TRIGGER_UNLOCK = "Unlock";

	/// <summary>
	/// 解除アニメーションを開始する
	/// </summary>
	public void StartUnlockAnima()
	{
		GetComponent<Animator>().SetTrigger(TRIGGER_UNLOCK);
	}
}
