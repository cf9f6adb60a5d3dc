// Stand-in for UnityEngine's ISerializationCallbackReceiver (the engine is not here).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
