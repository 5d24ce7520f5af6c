/*
 * Holds references to a popup's status text, root and backdrop objects.
 */
using TMPro;
using UnityEngine;

    public class StatusPopup {

        public TextMeshProUGUI StatusText;
        public GameObject PopupRoot;
        public GameObject BackdropRoot;
}
