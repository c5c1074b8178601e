// Stand-in for the Wwise sound engine (AK.Wwise): posting an event logs which event was posted on which object.
namespace AK.Wwise
{
    public class Event
    {
        public string Name;

        public void Post(UnityEngine.GameObject p_gameObject) => UnityEngine.Debug.Log($"Wwise: {Name} posted on {p_gameObject.name}");
    }
}
