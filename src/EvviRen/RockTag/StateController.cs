/*
 * Base screen state: On activates every direct child of onitems and deactivates every direct child
 * of offitems, while Off does nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviRen.RockTag {
    public class StateController : MonoBehaviour {

        public GameObject onitems;
        public GameObject offitems;

        virtual public void On() {
            foreach (Transform child in onitems.transform) {
                child.gameObject.SetActive(true);
            }

            foreach (Transform child in offitems.transform) {
				child.gameObject.SetActive(false);
            }
        }

        virtual public void Off() {
           
        }
    }
}
