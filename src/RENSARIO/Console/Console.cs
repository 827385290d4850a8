/*
 * In-game developer console kept as a single persistent instance. While enabled, it binds its
 * input actions and collects Unity log messages into one button per distinct text, with a repeat
 * count. It also scans non-engine assemblies for static methods marked ConsoleCommand. A typed
 * line is split on spaces: the first word picks a delegate from a static name table, and the
 * remaining words are converted to that method's parameter types for a dynamic call. Other
 * components can add instance-bound commands and command buttons at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using RENSARIO.Input;
using TMPro;
using System;
using RENSARIO.Helpers;
using System.Reflection;
using System.Globalization;
using System.Linq;
using UnityEngine.InputSystem;
using System.Collections;
using UnityEngine.Events;

namespace RENSARIO.Console
{
    public class Console : MonoBehaviour
    {
        [SerializeField]
        private InputActionAssigner<Console> input;
        [SerializeField]
        private LogButton prefab;
        [SerializeField]
        private CommandButton commandButtonPrefab;
        [SerializeField]
        private TextMeshProUGUI selectedLog;
        [SerializeField]
        private Color[] logColors;
        /// <summary>
        /// Keyed by the exact message text, so repeats of one message share a button and keep the
        /// stack trace of the first occurrence.
        /// </summary>
        Dictionary<string, ConsoleLog> log = new Dictionary<string, ConsoleLog>();
        [SerializeField]
        private GameObject consoleCanvas;
        [SerializeField]
        private Transform buttonsContainer;
        [SerializeField]
        private Transform consoleContainer;

        /// <summary>
        /// Assembly names that start with any of these, compared case-insensitively, are skipped by
        /// the command scan.
        /// </summary>
        private readonly string[] ignoredAssemblies = {
            "Unity",
            "System",
            "Mono.",
            "mscorlib",
            "netstandard",
            "TextMeshPro", 
            "Microsoft.GeneratedCode",
            "I18N",
            "Boo.",
            "UnityScript.",
            "ICSharpCode.",
            "ExCSS.Unity",
            "Bee.TinyProfiler2",
            "Bee.BeeDriver2",
            "Cinemachine",
            "NaughtyAttributes.Core",
            "XNode"
        };

        private readonly CompareInfo caseInsensitiveComparer = new CultureInfo("en-US").CompareInfo;
        public static Console Instance;
        /// <summary>
        /// Static, so AddCommand and RemoveCommand work without an instance; names are unique and
        /// the first registration of a name wins.
        /// </summary>
        private static Dictionary<string, Delegate> commandActions = new Dictionary<string, Delegate>();

        public void Awake()
        {
            if(Console.Instance == null)
            {
                Console.Instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        /// <summary>
        /// Order matters: the input binding needs this instance as its target, and the scan refills
        /// the command table emptied by the last OnDisable. A duplicate that Awake destroys binds
        /// nothing.
        /// </summary>
        public void OnEnable()
        {
            if (Instance != null && Instance != this)
                return;

            input.Enable(this);
            Application.logMessageReceived += HandleLog;
            GetCommandAttributes();
        }

        /// <summary>
        /// Also clears every command, including ones added through AddCommand, and releases the
        /// singleton slot. A destroyed duplicate leaves both to the kept console.
        /// </summary>
        public void OnDisable()
        {
            if (input == null || (Instance != null && Instance != this))
                return;

            input.Disable();
            Application.logMessageReceived -= HandleLog;
            commandActions.Clear();
            Instance = null;
        }

        public void ToggleConsole()
        {
            consoleCanvas.SetActive(!consoleCanvas.activeSelf);
        }

        void HandleLog(string logString, string stackTrace, LogType type) 
        {
			if(log.ContainsKey(logString))
			{
				// Unity's null check is true for a destroyed button, so the entry is dropped; this
				// repeat is not shown, and the next occurrence creates a fresh button.
				if(log[logString].button == null)
				{
					log.Remove(logString);
					return;
				}

				log[logString].amount++;
				log[logString].UpdateButton();
                return;
			}

			ConsoleLog newLog = new ConsoleLog(logString, stackTrace, type);
			log.Add(logString, newLog);
			newLog.button = Instantiate(prefab, consoleContainer);
            // The lambda captures newLog, so a click shows that message's stack trace in the
            // detail text.
            newLog.button.button.onClick.AddListener(() => 
            {
                selectedLog.text = newLog.stackTrace;
            });
            newLog.InitButton(GetColor(type));
		}

        /// <summary>
        /// logColors needs at least three entries: index 0 for Log and Assert, 1 for Warning, and 2
        /// for Error and Exception.
        /// </summary>
        private Color GetColor(LogType type)
        {
            switch (type)
            {
                case LogType.Warning:
                    return logColors[1];
                case LogType.Exception:
                case LogType.Error:
                    return logColors[2];
                default:
                    return logColors[0];
            }
        }

        public void ParseCommand(string value)
        {
            // For example, "spawn 3 2.5" splits into spawn, 3 and 2.5, and the last two go to the
            // first two parameters; repeated spaces produce empty words that also count as
            // arguments.
            string[] words = value.Split(" ");
            if (commandActions.ContainsKey(words[0]))
            {
                // GetMethodInfo returns the delegate's target method, whose parameter list sets
                // the type each word is converted to.
                var parameters = commandActions[words[0]].GetMethodInfo().GetParameters();
                var argList = new List<object>();
                for(int i = 1; i < words.Length; i++)
                {
                    // Each word is converted to its parameter's type with the current culture. A
                    // word that does not convert throws, and more words than parameters run past
                    // the parameters and throw.
                    argList.Add(Convert.ChangeType(words[i], parameters[i-1].ParameterType));
                }
                commandActions[words[0]].DynamicInvoke(argList.ToArray());
            }
            else if (words[0] == "help")
            {
                // Reached only when no command is registered as help; lists each name with its
                // delegate type.
                string filler = "Commands: \n";
                foreach (KeyValuePair<string, Delegate> action in commandActions)
                {
                    filler += $"{action.Key} {action.Value.GetType()}\n";
                }
                Debug.Log(filler);
            }
            else
            {
                Debug.Log("Incorrect Command! " + value);
            }
        }

        public void OnOpenConsole(InputAction.CallbackContext context)
        {
            // The bound action reports started, performed and canceled; only started toggles, so
            // one press toggles once.
            if(context.started)
                ToggleConsole();
        }

        public void GetCommandAttributes()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                bool ignore = false;
                string assemblyName = assembly.GetName().Name;
                for(int i = 0; i < ignoredAssemblies.Length; i++)
                { 
                    // IsPrefix with IgnoreCase means, for example, that both
                    // "UnityEngine.CoreModule" and "unityfoo" match "Unity".
                    if(caseInsensitiveComparer.IsPrefix(assemblyName, ignoredAssemblies[i], CompareOptions.IgnoreCase))
                    {
                        ignore = true;
                        break;
                    }
                }
                
                if (ignore)
                    continue;

                IEnumerable<MethodInfo> methods = AttributeHelper.GetMethodAttributes<ConsoleCommand>(assembly);
                foreach (MethodInfo method in methods)
                {
                    // Commands are keyed by bare method name, so a same-named method found later
                    // is dropped. Marked methods must be static and non-generic, because
                    // CreateDelegate throws otherwise.
                    if(!commandActions.ContainsKey(method.Name))
                        commandActions.Add(method.Name, AttributeHelper.CreateDelegate(method));
                }
            }
        }

        /// <summary>
        /// Binds a method to target under the given name; a name that is already present is left
        /// unchanged.
        /// </summary>
        public static void AddCommand(string name, MethodInfo method, object target)
        {
            if(commandActions.ContainsKey(name) == false)
            {
                Delegate action = AttributeHelper.CreateDelegate(method, target);
                commandActions.Add(name, action);
            }
        }

        public void AddCommandButton(string name, UnityEvent unityEvent)
        {
            // The button subscribes the UnityEvent directly and does not depend on the command
            // table.
            var commandButton = Instantiate(commandButtonPrefab, buttonsContainer);
            commandButton.InitButton(name, unityEvent);
        }

        public static void RemoveCommand(string name)
        {
            if (!commandActions.ContainsKey(name))
                return;

            commandActions.Remove(name);
        }
    }
}
