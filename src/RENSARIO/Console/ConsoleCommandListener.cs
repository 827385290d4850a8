/*
 * Registers inspector-defined commands with the console on Start and removes them by name on
 * disable; each command runs its UnityEvent and can also get a console button.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace RENSARIO.Console
{
    [System.Serializable]
    public struct Command
    {
        public UnityEvent OnCommand;
        public string Name;
        public bool CreateButton;

        public void Execute()
        {
            OnCommand?.Invoke();
        }
    }

    public class ConsoleCommandListener : MonoBehaviour
    {
        [SerializeField]
        private List<Command> commands;

        private void Start()
        {
            MethodInfo executeCommand = typeof(Command).GetMethod(nameof(Command.Execute));
            foreach (Command command in commands)
            {
                // Command is a struct, so passing it as the target boxes a copy; that copy holds
                // the same UnityEvent reference.
                Console.AddCommand(command.Name, executeCommand, command);
                if (command.CreateButton)
                {
                    // Console.Instance must already exist by Start for the button to be created.
                    Console.Instance.AddCommandButton(command.Name, command.OnCommand);
                }
            }
        }

        private void OnDisable()
        {
            foreach (Command command in commands)
            {
                Console.RemoveCommand(command.Name);
            }
        }
    }
}
