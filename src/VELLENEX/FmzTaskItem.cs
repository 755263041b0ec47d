/*
 * Task item whose only addition to TaskItem is one Volume field, Fmz.
 */
using System;

namespace VELLENEX
{
    public class FmzTaskItem : TaskItem
    {
        public Volume Fmz;

        public override void Do()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
