// Stand-in for Game Creator 2 (GameCreator.Runtime.*): properties, instructions and conditions that the
// host can run; the editor attributes and icons exist and do nothing.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public class Version : Attribute { public Version(int p_major, int p_minor, int p_patch) { } }
    public class Title : Attribute { public Title(string p_title) { } }
    public class Category : Attribute { public Category(string p_category) { } }
    public class Image : Attribute { public Image(Type p_icon, ColorTheme.Type p_color, Type p_overlay = null) { } }
    public class ColorTheme { public enum Type { Yellow } }
    public class IconVector3 { }
    public class IconBust { }
    public class OverlayArrowRight { }

    public class Args
    {
        public GameObject Self { get; }
        public Args(GameObject p_self) => Self = p_self;
    }

    public class PropertyGetGameObject
    {
        private readonly Func<Args, GameObject> _get;
        private readonly string _name;

        public PropertyGetGameObject(Func<Args, GameObject> p_get, string p_name)
        {
            _get = p_get;
            _name = p_name;
        }

        public GameObject Get(Args p_args) => _get(p_args);
        public override string ToString() => _name;
    }

    public static class GetGameObjectSelf
    {
        public static PropertyGetGameObject Create() => new PropertyGetGameObject(a => a.Self, "Self");
    }

    public class PropertyGetBool
    {
        private readonly bool _value;
        public PropertyGetBool(bool p_value = false) => _value = p_value;
        public bool Get(Args p_args) => _value;
    }

    public abstract class PropertyTypeGetRotation
    {
        public abstract string String { get; }
        public abstract Quaternion Get(Args p_args);
    }
}

namespace GameCreator.Runtime.Characters
{
    public static class GetGameObjectPlayer
    {
        public static Common.PropertyGetGameObject Create() => new Common.PropertyGetGameObject(a => GameObject.FindWithTag("Player"), "Player");
    }
}

namespace GameCreator.Runtime.VisualScripting
{
    using GameCreator.Runtime.Common;

    public abstract class Instruction
    {
        public abstract string Title { get; }
        protected Task DefaultResult => Task.CompletedTask;
        protected abstract Task Run(Args p_args);

        public Task Schedule(Args p_args) => Run(p_args);

        /// <summary>Checked once a frame until it says true.</summary>
        protected Task Until(Func<bool> p_function)
        {
            var done = new TaskCompletionSource();
            Action check = null;
            check = () =>
            {
                if (p_function())
                {
                    PlayerLoop.Update -= check;
                    done.SetResult();
                }
            };
            PlayerLoop.Update += check;
            return done.Task;
        }
    }

    public abstract class Condition
    {
        protected abstract string Summary { get; }
        protected abstract bool Run(Args p_args);

        public bool Check(Args p_args) => Run(p_args);
        public override string ToString() => Summary;
    }
}
