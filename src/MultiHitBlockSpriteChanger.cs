/*
 * Each frame, shows the sprite matching a block's remaining hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiHitBlockSpriteChanger : MonoBehaviour {
	public List<Sprite> HitSprites;
	
	private BlockController block;
	private SpriteRenderer srend;
	
	void Start () {
		this.block = gameObject.GetComponent<BlockController>();
		this.srend = gameObject.GetComponent<SpriteRenderer>();
	}
	
	void Update () {
		// The index is hitsRemaining - 1, so with three sprites and 3 hits left HitSprites[2]
		// shows; zero or a count above the list size keeps the current sprite.
		if (block.hitsRemaining == 0 || block.hitsRemaining > this.HitSprites.Count) {
			return;
		}
		srend.sprite = this.HitSprites[block.hitsRemaining - 1];
	}
}
