/*
 * Declares four exception types that each only pass a message to Exception and add no fields, so
 * callers can tell these failures apart only by the type they catch.
 */
using System;

namespace VELLENEX
{
    public class DicomFileInterpretationException : Exception
    {
        public DicomFileInterpretationException(string message) : base(message) { }

    }

    public class DicomFileConvertingException : Exception
    {
        public DicomFileConvertingException(string message) : base(message) { }
    }

    ////////////// 未知Dosage補正
    public class UnknownDosageCorrectionException : Exception
    {
        public UnknownDosageCorrectionException(string message) : base(message) { }
    }


    ////////////////// Dicomファイル比較
    public class DicomComparerException : Exception
    {
        public DicomComparerException(string message) : base(message) { }
    }
}
