/*
 * Three log containers for parameter, program and version blocks, each extending LogFileBase with
 * one list that its constructor creates and its Add method appends to. The lists are exposed as
 * IList with a private setter, so the reference stays fixed but callers can add to or change the
 * contents directly.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    internal class ParameterLog : LogFileBase, IParameterLog
    {
        #region Construction
        public ParameterLog()
        {
            ParamBlocks = new List<IParamBlock>();
        }
        #endregion

        #region IParameterLog Member

        public IList<IParamBlock> ParamBlocks { get; private set; }

        public void AddParamBlock(IParamBlock block)
        {
            // Appends without checks, so duplicates and null entries are kept in insertion order.
            ParamBlocks.Add(block);
        }
        #endregion
    }

    internal class ProgramLog : LogFileBase, IProgramLog
    {
        #region Construction
        public ProgramLog()
        {
            // Created here so AddProgramBlock never meets a null list.
            ProgramBlocks = new List<IProgramBlock>();
        }
        #endregion

        #region IProgramLog Member

        public IList<IProgramBlock> ProgramBlocks { get; private set; }

        public void AddProgramBlock(IProgramBlock block)
        {
            ProgramBlocks.Add(block);
        }
        #endregion
    }

    internal class VersionLog : LogFileBase, IVersionLog
    {
        #region Construction
        public VersionLog()
        {
            VerBlocks = new List<IVerBlock>();
        }
        #endregion

        #region IVersionLog Member

        public IList<IVerBlock> VerBlocks { get; private set; }

        public void AddVerBlock(IVerBlock block)
        {
            VerBlocks.Add(block);
        }
        #endregion
    }
}
