// Stand-in for the terminal SDK's command core (DoNetDrive.Core), written from the calls that
// DataMonitoring makes. Commands run against the in-process terminal stand-in (Terminal.cs).
using System;
using System.Collections.Concurrent;
using System.Threading;
using DoNetDrive.Core.Command;

namespace DoNetDrive.Core
{
    /// <summary>
    /// Runs the commands in the order they were added, one at a time, on one worker thread.
    /// </summary>
    public class ConnectorAllocator
    {
        private readonly BlockingCollection<AbstractCommand> queue = new BlockingCollection<AbstractCommand>();

        public ConnectorAllocator()
        {
            new Thread(Work) { IsBackground = true, Name = "ConnectorAllocator" }.Start();
        }

        public void AddCommand(INCommand cmd)
        {
            queue.Add((AbstractCommand)cmd);
        }

        private void Work()
        {
            foreach (AbstractCommand cmd in queue.GetConsumingEnumerable())
            {
                CommandDetail detail = (CommandDetail)cmd.Detail;
                Terminal terminal = Terminal.Find(detail.SN);
                // A terminal that does not answer leaves its command without a completion.
                if (terminal == null)
                    continue;
                try
                {
                    lock (terminal)
                        cmd.Result = cmd.Run(terminal);
                }
                catch (Exception)
                {
                    continue;
                }
                detail.RaiseComplete(cmd);
            }
        }
    }
}

namespace DoNetDrive.Core.Command
{
    public interface INCommand
    {
        object getResult();
    }

    public interface INCommandEvent
    {
        event EventHandler<CommandEventArgs> CommandCompleteEvent;
    }

    public interface INCommandDetail : INCommandEvent
    {
        int Timeout { get; set; }
        int RestartCount { get; set; }
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(INCommand command, INCommandDetail commandDetail)
        {
            Command = command;
            CommandDetail = commandDetail;
        }

        public INCommand Command { get; }
        public INCommandDetail CommandDetail { get; }
    }

    /// <summary>
    /// Names the terminal a command goes to. A handler attached after the command has completed is
    /// called at once with that completion.
    /// </summary>
    public class CommandDetail : INCommandDetail
    {
        private readonly object sync = new object();
        private EventHandler<CommandEventArgs> handlers;
        private CommandEventArgs completion;

        public CommandDetail(string sn)
        {
            SN = sn;
        }

        internal string SN { get; }
        public int Timeout { get; set; }
        public int RestartCount { get; set; }

        public event EventHandler<CommandEventArgs> CommandCompleteEvent
        {
            add
            {
                CommandEventArgs done;
                lock (sync)
                {
                    done = completion;
                    if (done == null)
                        handlers += value;
                }
                if (done != null)
                    value(this, done);
            }
            remove
            {
                lock (sync)
                    handlers -= value;
            }
        }

        internal void RaiseComplete(INCommand cmd)
        {
            EventHandler<CommandEventArgs> called;
            lock (sync)
            {
                completion = new CommandEventArgs(cmd, this);
                called = handlers;
                handlers = null;
            }
            if (called == null)
                return;
            foreach (EventHandler<CommandEventArgs> handler in called.GetInvocationList())
            {
                try
                {
                    handler(this, completion);
                }
                catch (Exception)
                {
                    // A failing handler must not stop the worker or the other handlers.
                }
            }
        }
    }

    /// <summary>
    /// A command of the stand-in SDK: it runs against one terminal and keeps what it answered.
    /// </summary>
    public abstract class AbstractCommand : INCommand
    {
        protected AbstractCommand(INCommandDetail detail)
        {
            Detail = detail;
        }

        internal INCommandDetail Detail { get; }
        internal object Result { get; set; }

        public object getResult()
        {
            return Result;
        }

        internal abstract object Run(Terminal terminal);
    }
}

namespace DoNetDrive.Core.Extension
{
    public static class StringExtension
    {
        /// <summary>The decimal number in the text, or 0 when it holds none.</summary>
        public static ulong ToUInt64(this string value)
        {
            ulong number;
            return ulong.TryParse(value, out number) ? number : 0;
        }

        /// <summary>Pads the text on the right with the first character of fill up to length.</summary>
        public static string FillString(this string value, int length, string fill)
        {
            return value.PadRight(length, fill[0]);
        }
    }
}
