using UnityEngine;
using DG.Tweening;

/// <summary>
/// Text effect (its first child holds the Text): it rises and then removes itself. The move starts
/// in Start, so a position set right after Instantiate is kept.
/// </summary>
public class AniDownToUp : MonoBehaviour
{
	public float rise = 100.0f;
	public float duration = 0.7f;

	void Start()
	{
		var seq = DOTween.Sequence();
		seq.Append(transform.DOLocalMoveY(transform.localPosition.y + rise, duration));
		seq.AppendCallback(() => {
			Destroy(gameObject);
		});
	}
}
