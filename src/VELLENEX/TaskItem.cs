/*
 * Abstract base for queued work: subclasses implement Do, and the shared fields carry the voxel
 * region, name, worker, output file and timing.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX
{
    public abstract class TaskItem
    {
        public int x, y, z, nx, ny, nz;

        public enum TaskStatus {Pending, Active, Complete};

        private TaskStatus status;

        public TaskStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                if (value == status)
                {
                    return;
                }

                // StatusChanged is raised only on a real change and never cleared here, so whoever
                // polls it must reset it.
                StatusChanged = true;
                status = value;
            }
        }

        public string Name = "";

        public bool StatusChanged;

        public string Worker = "";

        public string ProductFile = "";

        public DateTime StartTime = new DateTime(1999, 12, 31);

        public DateTime EndTime = new DateTime(1999, 12, 31);

        public abstract void Do();
    }
}
