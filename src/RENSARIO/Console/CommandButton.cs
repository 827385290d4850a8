/*
 * Labels a console button with a command name and makes clicking it invoke the given UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace RENSARIO.Console
{
    public class CommandButton : MonoBehaviour
    {
        public Button button;
        public TextMeshProUGUI text;

        public void InitButton(string name, UnityEvent unityEvent)
        {
            text.text = name;
            button.onClick.AddListener(new UnityAction(unityEvent.Invoke));
        }
    }
}
