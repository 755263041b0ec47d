/*
 * Runs a batch of TaskItem jobs on background threads and lists their progress. Show blocks its
 * caller by pumping messages until every task is Complete. The Shown handler copies Tasks into
 * items, fills the shared pending queue and starts workers, one per processor at most. Workers
 * dequeue under a lock on pending and call Run, which fills in the task's fields. The UI thread
 * only reads those fields, from a 500 ms timer that redraws changed rows and stops once all tasks
 * are complete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// タスクキュー。Show すると Tasks の Do() をワーカースレッドで並列に実行し、
    /// 各タスクの Name, Status, Worker, StartTime, EndTime を一覧に表示する。
    /// 表示は StatusChanged の立ったタスクをタイマーで拾って更新する。
    /// </summary>
    public class QueueManager : Form
    {
        /// <summary>
        /// Set this before showing the form; it is copied once in the Shown handler, so later
        /// changes have no effect.
        /// </summary>
        public IEnumerable<TaskItem> Tasks = new List<TaskItem>();

        private ListView lvTasks;
        private Label lblSummary;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Snapshot of Tasks in list order: row i of lvTasks shows items[i]. It stays null until
        /// the form has been shown.
        /// </summary>
        private List<TaskItem> items;
        /// <summary>
        /// Holds the tasks no worker has taken yet; every worker thread shares it, and it also
        /// serves as their lock object.
        /// </summary>
        private Queue<TaskItem> pending;

        public QueueManager()
        {
            lvTasks = new ListView();
            lvTasks.Dock = DockStyle.Fill;
            lvTasks.View = View.Details;
            lvTasks.FullRowSelect = true;
            lvTasks.Columns.Add("Name", 100);
            lvTasks.Columns.Add("Status", 80);
            lvTasks.Columns.Add("Worker", 80);
            lvTasks.Columns.Add("StartTime", 130);
            lvTasks.Columns.Add("EndTime", 130);

            lblSummary = new Label();
            lblSummary.Dock = DockStyle.Bottom;
            lblSummary.Height = 20;

            Controls.Add(lvTasks);
            Controls.Add(lblSummary);
            Text = "Queue Manager";
            ClientSize = new Size(540, 300);

            timer = new System.Windows.Forms.Timer();
            timer.Interval = 500;
            timer.Tick += timer_Tick;

            Shown += QueueManager_Shown;
            FormClosed += (s, e) => timer.Stop();
        }

        /// <summary>
        /// 一覧を表示し、全タスクが終わるまで表示と主画面のログを更新しながら待ってから戻る。
        /// 呼び出し元の次の段階は、タスクの書いたファイルを開く。
        /// </summary>
        public new void Show()
        {
            base.Show();
            // Before Shown fires, items is null, so the loop waits until the form is shown or
            // disposed. After that it waits until every task is Complete, even if the window was
            // closed meanwhile.
            while (items == null ? !IsDisposed : items.Exists(t => t.Status != TaskItem.TaskStatus.Complete))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // If the form was closed, FormClosed already stopped the timer, so disposed controls
            // are not touched; otherwise one last update shows the final states.
            if (timer.Enabled) updateList();
        }

        private void QueueManager_Shown(object sender, EventArgs e)
        {
            items = new List<TaskItem>(Tasks);
            pending = new Queue<TaskItem>(items);

            foreach (TaskItem t in items)
            {
                lvTasks.Items.Add(new ListViewItem(new string[] { t.Name, "", "", "", "" }));
                t.StatusChanged = true;
            }
            updateList();
            timer.Start();

            // For example, 3 tasks on an 8-core machine start 3 workers. An empty Tasks still
            // starts one worker, which finds the queue empty and returns.
            int workers = Math.Max(1, Math.Min(Environment.ProcessorCount, items.Count));
            for (int i = 0; i < workers; i++)
            {
                Thread th = new Thread(work);
                th.IsBackground = true;
                th.Name = "Worker" + (i + 1);
                th.Start();
            }
        }

        /// <summary>
        /// ワーカー: キューが空になるまでタスクを取り出して実行する。
        /// </summary>
        private void work()
        {
            while (true)
            {
                TaskItem task;
                lock (pending)
                {
                    // The emptiness check and the dequeue share one lock, so two workers never
                    // take the same task.
                    if (pending.Count == 0) return;
                    task = pending.Dequeue();
                }
                // The task runs outside the lock, so the workers execute tasks in parallel.
                Run(task, Thread.CurrentThread.Name);
            }
        }

        /// <summary>
        /// 1 タスクを呼び出し元のスレッドで実行し、状態と時刻を記録する。
        /// </summary>
        public static void Run(TaskItem task, string worker)
        {
            // Worker and StartTime are written before the status becomes Active, and EndTime
            // before Complete, matching the fields updateList shows for each status.
            task.Worker = worker;
            task.StartTime = DateTime.Now;
            task.Status = TaskItem.TaskStatus.Active;
            try
            {
                task.Do();
            }
            catch (Exception ex)
            {
                // A failing task is only logged and is still marked Complete, so it blocks neither
                // Show nor the other workers.
                MainForm.Report(task.Name + ": " + ex.Message);
            }
            task.EndTime = DateTime.Now;
            task.Status = TaskItem.TaskStatus.Complete;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            updateList();
        }

        private void updateList()
        {
            int complete = 0;
            for (int i = 0; i < items.Count; i++)
            {
                TaskItem t = items[i];
                if (t.Status == TaskItem.TaskStatus.Complete) complete++;
                ListViewItem li = lvTasks.Items[i];
                // A row is redrawn when its task's StatusChanged flag is set or the shown status
                // text differs from the current one.
                if (!t.StatusChanged && li.SubItems[1].Text == t.Status.ToString()) continue;
                t.StatusChanged = false;

                li.SubItems[1].Text = t.Status.ToString();
                li.SubItems[2].Text = t.Worker;
                li.SubItems[3].Text = t.Status == TaskItem.TaskStatus.Pending ? "" : t.StartTime.ToString("HH:mm:ss");
                li.SubItems[4].Text = t.Status == TaskItem.TaskStatus.Complete ? t.EndTime.ToString("HH:mm:ss") : "";
            }
            lblSummary.Text = string.Format("{0} / {1} complete", complete, items.Count);
            // Once every task is complete the timer stops, so the completion message is reported
            // only once.
            if (complete == items.Count)
            {
                timer.Stop();
                MainForm.Report("All tasks complete.");
            }
        }
    }
}
