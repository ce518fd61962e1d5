using System.IO;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// IBinaryDataAccess is the base interface for binary data access of object data.
    /// It uses BinaryWriter and BinaryReader as common streaming objects which are 
    /// not UNICODE-dependent but send data as is.
    /// </summary>
    public interface IBinaryDataAccess
    {
        void WriteBinaryData(BinaryWriter writer);

		void ReadBinaryData(BinaryReader reader);
    }
}
