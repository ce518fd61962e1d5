namespace Jalvirio.Shared.Serialization
{
    /// <summary>
    /// An object that writes itself to a <see cref="SerializationWriter"/> and reads itself back
    /// from a <see cref="SerializationReader"/>, in the same order.
    /// </summary>
    public interface IFastSerializer
    {
        void Serialize(SerializationWriter sw);

        void Deserialize(SerializationReader sr);
    }
}
