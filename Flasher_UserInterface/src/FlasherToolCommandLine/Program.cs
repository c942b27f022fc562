/*
 * Runs a console flash programmer. It checks that the first argument names an existing .hex file,
 * asks FlasherFlow which processor the file targets, then starts FlasherFlow's workflow on its own
 * thread and polls for an outcome. FlasherFlow reports back through two events. NoDataResponse and
 * ProgressChanged turn these into console text and set ret_failure, retInt and percent, which the
 * loop at the end of CmdFlasher reads to decide when to stop. The handlers are attached and the
 * WPF App is started before the processor name is fetched. Output ends in numeric codes: 1 after
 * full progress, 2, 3 or 4 for a reported device condition, and 0 on several failure paths.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Flasher_UserInterface.Helper;
using Flasher_UserInterface.WorkFlowEngine;

namespace Flasher_UserInterface.ConsoleApp
{
    class Program
    {

        /// <summary>
        /// The one FlasherFlow for the run. The same instance goes to write_thread, so the workflow
        /// thread and the handlers here share its NoResponse, DataProgress and ObjectList.
        /// </summary>
        private FlasherFlow flasher_flow;
        private static int data_progress;
        /// <summary>
        /// Created fresh in each ProgramToPanel call and used only there, for a timed wait. Nothing
        /// pulses it.
        /// </summary>
        private object monitor;
        private WriteThread write_thread;
        string process_name = String.Empty;

        /// <summary>
        /// The DataProgress count that equals 100 percent, read from ObjectList for the detected
        /// processor. It also bounds the polling loop. It stays 0 when the file is rejected or the
        /// processor is unknown, and then the loop body never runs.
        /// </summary>
        int pcount;
        long percent;
        /// <summary>
        /// Result code printed by the polling loop. It stays 0 until a handler sets it.
        /// </summary>
        int retInt;
        /// <summary>
        /// Set by a handler when a failure is reported. The polling loop stops on its next check
        /// after it is set.
        /// </summary>
        bool ret_failure;

        const string file_extension = ".hex";
        /// <summary>
        /// Last NoResponse value seen by NoDataResponse. A 1 here makes the next event be skipped.
        /// </summary>
        private int previous_response = 0;

        public Program()
        {
            flasher_flow = new FlasherFlow();
            write_thread = new WriteThread(flasher_flow);
        }



        /// <summary>
        /// Wait blocks Main until CmdFlasher, including its polling, finishes. An exception from
        /// CmdFlasher arrives wrapped in an AggregateException.
        /// </summary>
        static void Main(string[] args)
        {
            new Program().CmdFlasher(args).Wait();
        }

        public async Task CmdFlasher(string[] args)
        {
            Console.Title = "Flash Programmer";

            string file_path = string.Empty;
            if (args.Length != 0 && File.Exists(args[0].Trim()))
            {
                file_path = args[0].Trim();
                // Ordinal, case-sensitive match on the extension including its dot, so a name
                // ending in .HEX is reported as an invalid hex file.
                if (string.Equals(Path.GetExtension(file_path), file_extension))
                {
                    // Handlers are attached before the App starts and before the workflow begins,
                    // so events raised during those steps reach them.
                    flasher_flow.FlasherDeviceResponse += NoDataResponse;
                    flasher_flow.FlasherProgressChanged += ProgressChanged;
                    StartApplication();
                    process_name = await flasher_flow.GetProcessorName(file_path, 0);

                    switch (process_name) {
                        case "GoMainProcessor":
                            // ObjectList holds objects, so this cast unboxes and throws if the
                            // entry is not a boxed int.
                            pcount = (int)flasher_flow.ObjectList[13];
                            ProgramToPanel();
                            break;

                        case "GOR8CLoopCard":
                            // Same list, a different index, minus 2. For example, an entry of 50
                            // gives a pcount of 48.
                            pcount = (int)flasher_flow.ObjectList[11] - 2;
                            ProgramToPanel();
                            break;
                        
                        default :
                            Console.WriteLine(process_name);
                            Console.WriteLine("Programming Failed");
                            Console.WriteLine(0.ToString());
                            break;
                    }
                }
                else
                {
                    Console.WriteLine("Hexfile invalid");
                    Console.WriteLine("Programming Failed");
                }

            }
            else
            {
                Console.WriteLine("File Not Found");
                Console.WriteLine("Programming Failed");
                Console.WriteLine(0.ToString());
            }
            // Polls for an outcome. Each pass checks ret_failure before percent and then sleeps i
            // seconds, so the waits lengthen. For pcount 10, i runs from 1 to 29 and the total
            // sleep is at most 1+2+…+29 = 435 seconds. A result can be noticed up to i seconds
            // after it is set.
            for (int i = 1; i < pcount * 3; i++)
            {

                if (ret_failure == true)
                {
                    Console.WriteLine(retInt);
                    break;
                }
                else if (percent == 100)
                {
                    Console.WriteLine(retInt);
                    break;
                }
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(i));
            }
            // Runs whether the loop broke or ran out. It writes retInt when progress reached 100
            // or NoResponse is 1, even if the loop already wrote it.
            if (percent == 100 || flasher_flow.NoResponse == 1 )
            {
                Console.WriteLine(retInt);
            }
        }

        /// <summary>
        /// Starts the window program's App for FlasherFlow, on an STA thread of its own that serves its
        /// dispatcher: App.xaml's resources and a main window that is never shown. Not App.Run()
        /// </summary>
        private static void StartApplication()
        {
            // Keeps StartApplication from returning until the App, its resources and MainWindow
            // exist on the new thread.
            ManualResetEvent application_ready = new ManualResetEvent(false);
            Thread application_thread = new Thread(delegate ()
            {
                // new App() posts its OnStartup, which would open the window once the dispatcher runs: dropped
                DispatcherHookEventHandler drop_startup = (sender, e) => e.Operation.Abort();
                Dispatcher.CurrentDispatcher.Hooks.OperationPosted += drop_startup;
                App application = new App();
                // Unhooked right after construction, so operations posted later run normally.
                Dispatcher.CurrentDispatcher.Hooks.OperationPosted -= drop_startup;
                application.InitializeComponent();
                application.MainWindow = new Window();
                application_ready.Set();
                // Pumps this thread's dispatcher queue and does not return until that dispatcher
                // is shut down.
                Dispatcher.Run();
            });
            // WPF objects need an STA thread, and the apartment can only be set before Start.
            application_thread.SetApartmentState(ApartmentState.STA);
            // Background, so this thread, kept busy by Dispatcher.Run, does not hold the process
            // open after the foreground threads end.
            application_thread.IsBackground = true;
            application_thread.Start();
            application_ready.WaitOne();
        }

        private void ProgramToPanel()
        {
            if (process_name == "GoMainProcessor" || process_name == "GOR8CLoopCard")
            {
                Console.WriteLine("HexFile is Valid");
                monitor = new object();
                write_thread.Start();
                // A 100 ms timed wait on a monitor nobody pulses. It gives the workflow time to
                // report an early NoResponse before the check below.
                Monitor.Enter(monitor);
                Monitor.Wait(monitor, 100);
                Monitor.Exit(monitor);
                // 1, 2 and 3 are the values NoDataResponse prints as not connected, disconnected
                // and not in commission mode. Any other value, 4 included, lets the connected
                // message print.
                if (flasher_flow.NoResponse != 1 && flasher_flow.NoResponse != 2 && flasher_flow.NoResponse != 3)
                {
                    Console.WriteLine("Connected to Go-1 Panel");
                }
            }
            else
            {
                Console.WriteLine("Hexfile invalid");
                Console.WriteLine("Programming Failed");
            }
        }


        /// <summary>
        /// Maps FlasherFlow.NoResponse to text and a result code: 1 gives 2, 2 gives 3, 3 gives 4
        /// and 4 gives 0, and each of these sets ret_failure. Other values print nothing but are
        /// still stored in previous_response. Exceptions are swallowed.
        /// </summary>
        private void NoDataResponse(object sender, EventArgs e)
        {
            try
            {
                // After a 1, the next event is dropped and the flag is reset. For a run of
                // responses 1, 1, 1, the first and third are printed and the second is not.
                if (previous_response == 1)
                {
                    previous_response = 0;
                    return;
                }

                // The assignment records this value so that the next call can apply the skip
                // above.
                switch (previous_response = flasher_flow.NoResponse)
                {
                    case 1:
                        Console.WriteLine("Panel Not Connected");
                        Console.WriteLine(2.ToString());
                        ret_failure = true;
                        retInt = 2;
                        break;

                    case 2:
                        Console.WriteLine();
                        Console.WriteLine("Panel Disconnected");
                        Console.WriteLine(3.ToString());
                        ret_failure = true;
                        retInt = 3;
                        break;

                    case 3:
                        Console.WriteLine("Not in Commission Mode");
                        Console.WriteLine(4.ToString());
                        retInt = 4;
                        ret_failure = true;
                        break;

                    case 4:
                        Console.WriteLine();
                        Console.WriteLine("Programming Failed");
                        Console.WriteLine("0");
                        retInt = 0;
                        ret_failure = true;
                        break;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns DataProgress into a percentage of pcount. A value of 101 is handled as not in
        /// commission mode, with code 4, after a one-second pause. A value of 0, a value above
        /// pcount, or any value when pcount is 0 prints nothing, so the division never sees a zero
        /// pcount.
        /// </summary>
        public void ProgressChanged(object sender, EventArgs e)
        {
            try
            {
                data_progress = flasher_flow.DataProgress;

                if (data_progress == 101)
                {
                    Thread.Sleep(1000);
                    Console.WriteLine("Not in Commission Mode");
                    Console.Write(4.ToString());
                    ret_failure = true;
                    retInt = 4;
                    return;
                }

                if (data_progress != 101 && data_progress != 0 && data_progress <= pcount)
                {
                    // Integer division truncates, so pcount 3 with progress 1 gives 33. The result
                    // reaches 100 only when progress equals pcount.
                    percent = 100 * data_progress / pcount;
                    // The carriage return moves back to the start of the line, so each update
                    // overwrites the previous one.
                    Console.Write("\r{0}{1} % complete", "Programming ", percent);
                    if (percent == 100)
                    {
                        Console.WriteLine();
                        Console.Write(1.ToString());
                        retInt = 1;
                    }
                }
            }
            catch (Exception)
            {
                // Only retInt is reset here. ret_failure keeps its value, so the polling loop does
                // not stop on this path.
                retInt = 0;
            }

        }

     
        /// <summary>
        /// Blanks the row above the cursor. It moves up one row, writes a full row of spaces (which
        /// leaves the cursor on the next row), then moves up again to the start of the cleared row.
        /// At row 0 the first move targets -1 and SetCursorPosition throws.
        /// </summary>
        public static void ClearLine()
        {
            Console.SetCursorPosition(0, Console.CursorTop - 1);
            Console.Write(new string(' ', Console.WindowWidth));
            Console.SetCursorPosition(0, Console.CursorTop - 1);
        }
        /// <summary>
        /// Runs FlasherWorkFlow(true) on the shared FlasherFlow, on a new thread each time Start is
        /// called.
        /// </summary>
        class WriteThread
        {
            private readonly FlasherFlow workFlow;

            public WriteThread(FlasherFlow workFlow)
            {
                this.workFlow = workFlow;
            }

            internal void Start()
            {
                try
                {
                    // New threads are foreground by default, so the process stays alive until the
                    // workflow returns, even after Main ends. The catch covers only creating and
                    // starting the thread, not exceptions thrown inside the workflow.
                    Thread thread = new Thread(delegate ()
                    {
                        workFlow.FlasherWorkFlow(true);
                    });
                    thread.Start();
                }
                catch (Exception)
                {
                }
            }
        }

    }
}
