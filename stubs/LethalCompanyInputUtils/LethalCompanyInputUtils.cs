// Stand-in for the LethalCompanyInputUtils mod: its plug-in (looked up by GUID) and the base class
// that turns each [InputAction] property into an input action bound to its keyboard path.
using System;
using System.Reflection;
using BepInEx;

namespace LethalCompanyInputUtils
{
    [BepInPlugin("com.rune580.LethalCompanyInputUtils", "LethalCompanyInputUtils", "0.7.7")]
    public sealed class InputUtilsPlugin : BaseUnityPlugin { }
}

namespace LethalCompanyInputUtils.Api
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InputActionAttribute : Attribute
    {
        public InputActionAttribute(string kbmPath) { KbmPath = kbmPath; }
        public string KbmPath { get; }
        public string Name { get; set; }
    }

    public abstract class LcInputActions
    {
        protected LcInputActions()
        {
            foreach (var p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var a = p.GetCustomAttribute<InputActionAttribute>();
                if (a == null || p.PropertyType != typeof(UnityEngine.InputSystem.InputAction)) continue;
                var action = new UnityEngine.InputSystem.InputAction(name: a.Name ?? p.Name, binding: a.KbmPath);
                action.Enable();
                p.SetValue(this, action);
            }
        }
    }
}
