// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): the asset loader / Instantiate call these around (de)serialization.
namespace UnityEngine
{
    public partial interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
