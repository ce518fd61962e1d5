namespace Jalvirio.DeviceAccess.Communication.ESS
{
    /// <summary>
    /// Structure built for Functions
    /// HRESULT GetParamDescription([in] VFARG inIndices, [out] VFARG *ouData);
    /// HRESULT WriteParameter([in] VFARG inDescIndexes, [in, size_is(nInLen)] byte *pinData, [in] int nInLen);
    /// HRESULT ReadParameter([in] VFARG inDescIndexes, [out, size_is(0 == nArrayIndex ? sizeof(char_array) : sizeof(char))] byte *pouData, 
    /// [in] int nInLen, [in] int nArrayIndex, [in] byte bRequestResponse);
    /// </summary>
    public struct ESSParameterInfo
    {
        public byte ParameterIndex;

        public byte BlockIndex;

        public byte Instance;

        public byte ArrayIndex;
    }
}
