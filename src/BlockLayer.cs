/*
 * Builds a level's wall of blocks when the scene starts. Start sets the Ball's drag from the
 * GameController's LevelNum, builds a quad made of four concrete prefabs and sets a concrete
 * budget, then places the layers. Each layer holds up to three quads stacked vertically, and each
 * quad is a 2x2 group of blocks. A quad's prefabs come from a weighted pick among Quads allowed
 * for the level and layer, a repeat of the previous quad, or concrete on odd layers. Early-level
 * restrictions and a random skip chance drop blocks, and the rest go on a grid that shifts left
 * with each layer.
 */
using UnityEngine;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

/// <summary>
/// Inspector-set group of four prefabs, indexed 0 to 3 by block position, with the level and layer
/// ranges where it may appear and its pick weight.
/// </summary>
[System.Serializable]
public class BlockQuad {		// set of 4 block prefabs
	public string Description;
	public int MinLayer, MaxLayer;
	public int FirstLevel, LastLevel;
	public float Weight;
	public bool Shuffle;
	public List<Transform> BlockPrefabs;
}

public class BlockLayer : MonoBehaviour {
    public List<BlockQuad> Quads;
	public float HORIZ_SPACE = 0.5f;
	public float VERT_SPACING = 1.25f;
	public float VERT_START = -2.8f;		// location of lowestleft
	public float HORIZ_START = 10.25f;
	public Transform ConcretePrefab;
    /// <summary>
    /// Holds ConcretePrefab four times, so a concrete quad fills every position.
    /// </summary>
    private BlockQuad concreteQuad;
    /// <summary>
    /// concreteBudget caps how many quads in the whole level become concrete, and concreteUsed
    /// counts them.
    /// </summary>
    private int concreteBudget = 0;
    private int concreteUsed = 0;

    private GameController gc;

    // determine speed of ball, place layers of blocks
	void Start () {
        GameObject go = GameObject.Find("GameController");
        gc = go.GetComponent<GameController>();
        GameObject t = GameObject.Find("Ball");
        Rigidbody2D r = t.GetComponent<Rigidbody2D>();
        // Drag drops by 0.025 each level, so the ball slows less: 0.75 at level 1, 0.5 at level
        // 11, zero at level 31 and beyond.
        r.drag = 0.75f - Mathf.Min(0.75f, 0.025f * (gc.LevelNum - 1));

        this.concreteQuad = new BlockQuad();
        concreteQuad.BlockPrefabs = new List<Transform>();
        concreteQuad.BlockPrefabs.Add(ConcretePrefab);
        concreteQuad.BlockPrefabs.Add(ConcretePrefab);
        concreteQuad.BlockPrefabs.Add(ConcretePrefab);
        concreteQuad.BlockPrefabs.Add(ConcretePrefab);

        SetConcreteBudget();
        PlaceBlocks();
	}

    private void SetConcreteBudget() {
        // Levels 1-4 get no concrete, 5-10 one quad, 11-15 two and 16 onward three.
        if (gc.LevelNum <= 4) {
            this.concreteBudget = 0;
        } else if (gc.LevelNum <= 10) {
            this.concreteBudget = 1;
        } else if (gc.LevelNum <= 15) {
            this.concreteBudget = 2;
        } else {
            this.concreteBudget = 3;
        }
    }

    private bool ShouldReplaceWithConcrete() {
        if (concreteUsed >= concreteBudget) { return false; }
        // The chance for each candidate is 0.20 plus 0.075 per budget unit above one, giving 0.20,
        // 0.275 and 0.35 for budgets 1, 2 and 3.
        double budgetAverage = 0.20 + (concreteBudget - 1) * 0.075;
        if (gc.rand.NextDouble() < budgetAverage) {
            this.concreteUsed++;
            return true;
        }
        return false;
    }

    private bool SkipPlacement() {
        // The chance to leave a block out is 0.6 up to level 7, then 0.62, 0.65, and 0.68 past
        // level 18.
        float skipthresh = 0.6f;
        if (gc.LevelNum > 18) { 
            skipthresh = 0.68f; 
        } else if (gc.LevelNum > 12) {
            skipthresh = 0.65f;
        } else if (gc.LevelNum > 7) {
            skipthresh = 0.62f;
        }
        return (float)gc.rand.NextDouble() < skipthresh;
    }

    private bool RepeatQuad() {
        float repeatChance = 0.25f;
        return (float)gc.rand.NextDouble() < repeatChance;
    }

    private bool isRestricted(int layer, int quad, int block) {
        // From level 16 onward no spot is restricted.
        if (gc.LevelNum > 15) { return false; }
        
        // no blocks on right side
        if (layer == 0 && quad == 0 && block == 0 ||
            layer == 0 && quad == 0 && block == 2 ||
            layer == 0 && quad == 2 && block != 2 )
        {
            return true;
        }

        // spawn the tower of blocks (level 1-5)
        if (gc.LevelNum <= 5) {
            if (layer == 0 && quad == 0 && block != 3 ||
                layer == 0 && quad == 2 && block == 1 ||
                layer == 1 && quad == 0 && block == 0 ||
                layer == 0 && quad == 2 ||
                layer == 1 && quad == 2 ||
                quad == 2 && gc.LevelNum <= 3 ) 
            {                      
		        return true;
		    }   
        }


        return false;
    }

	private void PlaceBlocks() {
        // 2 layers at level 1, 3 up to level 3, 4 up to 7, 5 up to 12, 6 up to 18, then 7.
        int layerCount = 7;
        if (gc.LevelNum == 1) {
            layerCount = 2;
        } else if (gc.LevelNum <= 3) {
            layerCount = 3;
        } else if (gc.LevelNum <= 7) {
            layerCount = 4;
        } else if (gc.LevelNum <= 12) {
            layerCount = 5;
        } else if (gc.LevelNum <= 18) {
            layerCount = 6;
        }
		for (int layer = 0; layer < layerCount; layer++) {
			PlaceLayer(layer, layerCount - 1);
		}
	}

	private void PlaceLayer(int lay, int maxlayer) {
        int numQuads = 3;
		BlockQuad thisQuad = null;		// saving this is for repeating quads
        for (int i = 0; i < numQuads; i++) {
		    bool isCenterQuad = lay == 0 && (i == 2 || i == 3);
			if (isCenterQuad) {
				if (SkipPlacement()) {
					continue;
				}
			}

		    // Concrete may take a quad only on odd layers, never quad 2 and never twice in a row;
		    // ShouldReplaceWithConcrete is tested last, so it draws a random number and uses
		    // budget only when the other conditions hold.
		    if (lay % 2 == 1 && i != 2 && thisQuad != concreteQuad && ShouldReplaceWithConcrete()) {
                thisQuad = concreteQuad;
			} else if (thisQuad == null || 
                           thisQuad == concreteQuad || 
                           !RepeatQuad()) 
            {
				// Quads outside the current level or layer range weigh 0 in the pick.
				thisQuad = WeightedBag.RandomElementByWeight<BlockQuad>(Quads, q => {
							if (q.FirstLevel <= gc.LevelNum && gc.LevelNum <= q.LastLevel &&
									q.MinLayer <= lay && lay <= q.MaxLayer) 
							{
                                return q.Weight;
                            }
                            return 0;
						});
			}
            
			for (int blockIdx = 0; blockIdx < 4; blockIdx++) {
				// Restriction is tested first, so SkipPlacement draws a random number only for
				// allowed spots.
				if (isRestricted(lay, i, blockIdx) || SkipPlacement()) {
                    continue;
                }
				PlaceBlock(lay, i, blockIdx, thisQuad.BlockPrefabs[blockIdx]);
			}
		}
	}

    // one called per block
    private void PlaceBlock(int layer, int quadIdx, int blockIdx, Transform prefab) {
        Transform b = (Transform)Instantiate(prefab);

        // Each layer steps two HORIZ_SPACE left and blocks 2 and 3 one more, so with defaults
        // layer 1 block 3 sits at x = 10.25 - 1.0 - 0.5 = 8.75.
        float x = HORIZ_START + (-2 * layer * HORIZ_SPACE) + ((blockIdx < 2 ? 0 : -1) * HORIZ_SPACE);
        // Each quad is two rows tall and blocks 1 and 3 sit one row up, so quad 1 block 1 is at y
        // = -2.8 + 2.5 + 1.25 = 0.95.
        float y = VERT_START + (2 * quadIdx) * VERT_SPACING 
                             + ((blockIdx == 0 || blockIdx == 2 ? 0 : 1) * VERT_SPACING);
        b.position = new Vector3(x, y, 0f);
        Debug.Log("... Placing block " + b.name + " at " + b.position
                + " for layer " + layer + " quad " + quadIdx + " block " + blockIdx);
	}

}
