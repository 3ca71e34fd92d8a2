/*
 * Fills three star icons from left to right as the score rises, and plays a star's animation when
 * the score crosses its threshold. SetStars must supply three ascending thresholds before the
 * first score update.
 */
using UnityEngine;

public class StarsHUD : MonoBehaviour {
    public Animation[] stars;

    private int[] _starScores;
    private tk2dClippedSprite[] _maskClippedSprites;

    void Awake() {
        _maskClippedSprites = new tk2dClippedSprite[stars.Length];
        for(int i = 0; i < stars.Length; i++) {
            _maskClippedSprites[i] = stars[i].GetComponent<tk2dClippedSprite>();
            // Each star starts empty: a clip with top-right x of 0 shows none of the sprite.
            _maskClippedSprites[i].clipTopRight = new Vector2(0, 1);
        }
    }

    void OnEnable()
    {
        GameManager.EventUpdatedScore += UpdateStars;
    }

    void OnDisable()
    {
        GameManager.EventUpdatedScore -= UpdateStars;
    }

    public void SetStars(int[] starScores) {
        _starScores = starScores;
    }

    public void UpdateStars(int newScore, int increment) {
        // A score of 0 empties all three stars; the last branch below then sets star 0 to 0 as
        // well.
        if(newScore == 0) {
            for(int i = 0; i < _maskClippedSprites.Length; i++) {
                _maskClippedSprites[i].clipTopRight = new Vector2(0, 1);
            }
        }
        
        if(newScore >= _starScores[2]) {
            _maskClippedSprites[2].clipTopRight = Vector2.one;
            _maskClippedSprites[1].clipTopRight = Vector2.one;
            _maskClippedSprites[0].clipTopRight = Vector2.one;
            // newScore - increment is the previous score. A star's animation plays only when the
            // previous score was below its threshold, so a single big jump can play several stars.
            if(newScore - increment < _starScores[2]) {
                stars[2].Play();
            }
            if(newScore - increment < _starScores[1]) {
                stars[1].Play();
            }
            if(newScore - increment < _starScores[0]) {
                stars[0].Play();
            }
        }
        else if(newScore >= _starScores[1]) {
            // The next star fills in proportion to progress between the thresholds. With
            // thresholds 100, 200 and 300, a score of 250 fills star 2 to (250-200)/100 = 0.5.
            _maskClippedSprites[2].clipTopRight = new Vector2((float)(newScore - _starScores[1]) / (_starScores[2] - _starScores[1]), 1);
            _maskClippedSprites[1].clipTopRight = Vector2.one;
            _maskClippedSprites[0].clipTopRight = Vector2.one;
            if(newScore - increment < _starScores[1]) {
                stars[1].Play();
            }
            if(newScore - increment < _starScores[0]) {
                stars[0].Play();
            }
        }
        else if(newScore >= _starScores[0]) {
            _maskClippedSprites[1].clipTopRight = new Vector2((float)(newScore - _starScores[0]) / (_starScores[1] - _starScores[0]), 1);
            _maskClippedSprites[0].clipTopRight = Vector2.one;
            if(newScore - increment < _starScores[0]) {
                stars[0].Play();
            }
        }
        else {
            // Below the first threshold only star 0 fills, from 0: with threshold 100, a score of
            // 40 gives 0.4.
            _maskClippedSprites[0].clipTopRight = new Vector2((float)newScore / _starScores[0], 1);
        }
    }
}
