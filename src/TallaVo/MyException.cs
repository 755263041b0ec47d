/*
 * Declares four exception types, each derived from ApplicationException and adding only a ToString
 * override, so printing or logging one shows just its message, without the type name or stack
 * trace.
 */
using System;

namespace TallaVo
{
    public class EndianException : ApplicationException
    {
        public override string ToString()
        {
            return this.Message;
        }
    }
    public class DicomFileCannotReadException : ApplicationException
    {
        public override string ToString()
        {
            return this.Message;
        }
    }
    public class DicomComparerException : ApplicationException
    {
        public override string ToString()
        {
            return this.Message;
        }
    }
    public class QuitRegisteringFilesException : ApplicationException
    {
        public override string ToString()
        {
            return this.Message;
        }
    }
}
