/*
 * Serializable binding from one action map of an input asset to methods on a target object. Enable
 * stores the target and enables the chosen map. It then subscribes each method that
 * GetMethodsOffType returns for CallbackContext to the started, performed and canceled phases of
 * the action named at the same index in bindedActions. Disable disables the map and unsubscribes
 * in the same way. Pairing is purely by position, so bindedActions must list action names in
 * method order.
 */
using System;
using System.Linq;
using System.Reflection;
using RENSARIO.Helpers;
using UnityEngine;
using UnityEngine.InputSystem;

namespace RENSARIO.Input
{
    [Serializable]
    public class InputActionAssigner<T> where T : class
    {
        [SerializeField]
        private InputActionAsset asset;
        [SerializeReference]
        private T target;
        [SerializeField]
        private string selectedActionMap;
        [SerializeField]
        private string[] methodNames;
        [SerializeField]
        private string[] bindedActions;
        
        public InputActionAssigner() { }

        public void Enable(T target)
        {
            this.target = target;

            if (asset != null)
            {
                MethodInfo[] methods = typeof(T).GetMethodsOffType(typeof(InputAction.CallbackContext)).ToArray();
                
                // selectedActionMap must name a map in the asset; otherwise IndexOf returns -1.
                int selectedActionIndex = Array.IndexOf(asset.actionMaps.Select(x => x.name).ToArray(), selectedActionMap);
                var actions = asset.actionMaps[selectedActionIndex].actions.Select(x => x.name).ToArray();
                asset.actionMaps[selectedActionIndex].Enable();
                for(int i = 0; i < methods.Length; i++)
                {
                    var method = methods[i];
                    // For example, if the second method should answer "Jump", bindedActions[1]
                    // must be "Jump"; bindedActions needs at least one entry per method.
                    int actionIndex = Array.IndexOf(actions, bindedActions[i]);
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].Enable();

                    // The cast needs a method that takes a single CallbackContext and returns
                    // void, which yields Action<InputAction.CallbackContext>.
                    Action<InputAction.CallbackContext> onInput = (Action<InputAction.CallbackContext>)AttributeHelper.CreateDelegate(method, target);
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].started += onInput;
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].performed += onInput;
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].canceled += onInput;
                }
            }
        }

        public void Disable()
        {
            if (asset != null)
            {
                MethodInfo[] methods = typeof(T).GetMethodsOffType(typeof(InputAction.CallbackContext)).ToArray();
                
                int selectedActionIndex = Array.IndexOf(asset.actionMaps.Select(x => x.name).ToArray(), selectedActionMap);
                var actions = asset.actionMaps[selectedActionIndex].actions.Select(x => x.name).ToArray();
                asset.actionMaps[selectedActionIndex].Disable();
                for(int i = 0; i < methods.Length; i++)
                {
                    var method = methods[i];
                    int actionIndex = Array.IndexOf(actions, bindedActions[i]);
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].Disable();

                    // A fresh delegate for the same method and target compares equal to the one
                    // added in Enable, so -= removes it, as long as target is still the object
                    // passed to Enable.
                    Action<InputAction.CallbackContext> onInput = (Action<InputAction.CallbackContext>)AttributeHelper.CreateDelegate(method, target);
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].started -= onInput;
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].performed -= onInput;
                    asset.actionMaps[selectedActionIndex].actions[actionIndex].canceled -= onInput;
                }
            }
        }
    }
}
