/*
 * Drives one character through IDLE, POPOUT and HIT. popout only starts from IDLE and gives it a
 * random skin, CharHit scores once per hit, and reset returns to IDLE without touching the
 * animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

namespace EvviRen {
    [RequireComponent(typeof(Animator))]
	public class CharAnimationController : MonoBehaviour {

		public Animator charAnimator;
		public CharState charState;
		public ScoreManager sm;

		[SerializeField] public CharDescriptor[] charSkins;

		// Use this for initialization
		void Start () {
			charAnimator = GetComponent<Animator>();
			sm = GameObject.FindObjectOfType<ScoreManager>();
			charState = CharState.IDLE;
		}

		public void CharHit(){

			Debug.Log("Hit called with state: " + charState);

			// Repeated hits before reset add the score only once; a hit is accepted from IDLE as
			// well as from POPOUT.
			if (charState != CharState.HIT)
			{
				charState = CharState.HIT;
				charAnimator.SetTrigger("hit");
				sm.incrementScore(1);
			}
        }

		public void reset(){

			Debug.Log("Reset called with state: " + charState);

			charState = CharState.IDLE;
        }

        public void popout()
        {
			Debug.Log("Popout called with state: " + charState);
			if (charState == CharState.IDLE)
			{
				charState = CharState.POPOUT;
				AssignCharacterAsthetic();
			}
		}

        private void AssignCharacterAsthetic()
        {
            // The int overload excludes the top value, e.g. 3 skins gives 0 to 2.
            int artRoll = Random.Range(0, charSkins.Length);
            charAnimator.runtimeAnimatorController = charSkins[artRoll].overrideController;
			GetComponent<RectTransform>().sizeDelta = new Vector2(charSkins[artRoll].width, charSkins[artRoll].height);
            charAnimator.SetTrigger("popOut");
            Debug.Log("Asigning character ID: " + artRoll);
        }
	}
}
