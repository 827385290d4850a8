/*
 * Holds references to one log entry's button, message label and repeat-count label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace RENSARIO.Console
{
    public class LogButton : MonoBehaviour
    {
        public TextMeshProUGUI logName;
        public TextMeshProUGUI amount;
        public Button button;
    }
}
