/*
 * After the base switches items, shows the ScoreManager's current score in endScore and fires the
 * animator's show trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

namespace EvviRen.RockTag {
    public class EndStateController : StateController {

        public Animator endScoreAnimator;
        public Text endScore;

        public ScoreManager scoreManager;

        public override void On() {
            base.On();
            endScore.text = scoreManager.getScore().ToString();
            endScoreAnimator.SetTrigger("show");
        }

        public override void Off() {
            base.Off();
        }
    }
}
