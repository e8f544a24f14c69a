/*
 * Runs a console host for the assembly map service. It reads the command-line arguments and
 * requires the password of the day, either from /SecretPass: or typed at the console, before it
 * sets up logging, the database paths, the port and the client id. Each option is a prefix-matched
 * argument whose first occurrence wins, and most options fall back to an app setting. With
 * /TrayPath: the service previews that file instead of starting. In both cases the process then
 * waits for "-1" on the console before it stops and disposes the service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Common.LoggerWrapper;
using Common.Shared;
using System.IO;

namespace JobManager.AssemblyMap
{
    /// <summary>
    /// All state is static. SetReceivedArguments fills ReceivedArguments once, the later steps of
    /// Main read it, and isAllOk records a passed password check.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Not null once SetReceivedArguments has run. It must run first, because
        /// PromtAndCheckUserPassword and Main query it without a null check.
        /// </summary>
        private static List<string> ReceivedArguments
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by IsPasswordCorrect. Main checks it again after PromtAndCheckUserPassword
        /// returns true.
        /// </summary>
        private static bool isAllOk = false;
        private static bool CheckPassword(string pass)
        {
            DateTime today = System.DateTime.Today;
            // The expected value changes each day with the local date: the day squared plus twice
            // the month plus five, padded to three digits after a fixed prefix. The largest case,
            // day 31 of month 12, gives 961 + 24 + 5 = 990, so the number always fits the
            // three-digit format.
            int specialNumber = (today.Day * today.Day) + (today.Month * 2) + 5;
            string generatedPass = string.Format("PJR&D{0}", specialNumber.ToString("000"));

            // An exact, case-sensitive string comparison.
            return generatedPass == pass;
        }

        private static bool PromtAndCheckUserPassword()
        {
            bool result = false;

            string password = string.Empty;

            // The prefix match is case-sensitive, and when several /SecretPass: arguments are
            // given only the first counts. An argument of just "/SecretPass:" leaves the password
            // empty, so the console prompt is used as if none had been given.
            if(ReceivedArguments.Count(x => x.StartsWith("/SecretPass:")) > 0)
            {
                password = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/SecretPass:"));
                password = password.Substring("/SecretPass:".Length);
                Logger.Instance.Info("Got secret!");
            }

            if (password != string.Empty)
            {
                Logger.Instance.Info("Got password via command line.");
                // A wrong command-line password fails at once, with no console retry.
                result = IsPasswordCorrect(password);
                if (!result)
                {
                    Logger.Instance.Error("Wrong password!");
                }
            }
            else
            {

                // Allows up to three tries. Because result is part of the condition, the loop
                // stops as soon as one try succeeds.
                for (int i = 0; i < 3 && !result; i++)
                {
                    Console.WriteLine("Please insert a password:");
                    string tempPassword = "";
                    while (true)
                    {
                        // Keys are read without echo, so only asterisks appear. Any key other than
                        // Enter and Backspace, including one with no printable character, is
                        // appended as its KeyChar.
                        ConsoleKeyInfo key = Console.ReadKey(true);
                        if (key.Key == ConsoleKey.Enter) { break; }
                        else if (key.Key == ConsoleKey.Backspace)
                        {
                            // Remove last entry
                            if (tempPassword.Length > 0)
                            {
                                tempPassword = tempPassword.Remove(tempPassword.Length - 1);
                                // Backspace, space, backspace erases the last asterisk on screen.
                                Console.Write("\b \b");
                            }
                        }
                        else
                        {
                            // Add char
                            tempPassword += key.KeyChar;
                            Console.Write("*");
                        }
                    }

                    result = IsPasswordCorrect(tempPassword);

                    if (!result)
                    {
                        // 2 - i counts the tries left: after the first failure it shows 2, and
                        // after the third it shows 0.
                        Console.WriteLine("\nWrong password, {0} attempt left\n", 2 - i);
                    }
                }
            }

            return result;
        }

        private static bool IsPasswordCorrect(string pass)
        {
            bool result = false;
            if (CheckPassword(pass))
            {
                // Besides returning true, a match sets isAllOk, which Main requires.
                Console.WriteLine("\nPassword correct!\n");
                Logger.Instance.Info("The AM password is correct!!! OMGGG");
                isAllOk = true;
                result = true;
            }

            return result;
            
        }

        private static string GetHelpText()
        {
            StringBuilder sbHelpText = new StringBuilder();
            sbHelpText.AppendLine("The purpose of this service is to be a dummy server in the client.");
            sbHelpText.AppendLine();
            sbHelpText.AppendLine("Use command line to set some flags:");
            sbHelpText.AppendLine();
            sbHelpText.AppendLine("/UsePort:{0} - force the dummy server WCF connection to use a defined by the client port.");
            sbHelpText.AppendLine("/? - Help");
            sbHelpText.AppendLine("/help - Help");

            return sbHelpText.ToString();
        }

        private static void SetReceivedArguments(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                // OfType<string> drops any null entries while copying.
                ReceivedArguments = args.OfType<string>().ToList();
            }
            else
            {
                // An empty list rather than null, so the later Count and FirstOrDefault queries
                // still work when no arguments are given.
                ReceivedArguments = new List<string>();
            }

            Logger.Instance.Info("Assembly Map arguments:\n");
            foreach (string arg in ReceivedArguments)
            {
                Logger.Instance.Info("Argument: " + arg);
            }
        }

        static void InitializeLoggerParameters()
        {
            // StampStart and StampEnd bracket the setup. If LoggerFolder or LoggerFileName is
            // missing, Path.Combine throws; the exception is logged as fatal instead of ending the
            // program.
            Logger.Instance.StampStart();
            try
            {

                string loggerFolder = ConfigurationManager.AppSettings["LoggerFolder"];
                string loggerFilename = ConfigurationManager.AppSettings["LoggerFileName"];

                LoggerConfigure.InitLoggerPath(Path.Combine(loggerFolder, loggerFilename), 0);                
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to initialize logger parameters:", ex);
            }

            Logger.Instance.StampEnd();
        }

        static void Main(string[] args)
        {
            SetReceivedArguments(args);
            // The order matters. Arguments are parsed first because the password may come from
            // them, and nothing else runs before a check passes, not even the logger setup.
            if (!PromtAndCheckUserPassword()) { return; }
            if (!isAllOk) {throw new Exception("Invalid operation!");}

            InitializeLoggerParameters();
                       

            AssemblyMapService assemblyMapService = null;

            try
            {
                //setting 1 core affinity, this is mandatory for WCF
                Process.GetCurrentProcess().SetAffinityWithEmbedded(null, false);

                // This is the app-setting key that names the data folder.
                // /AMStudioDataFolderKeyToUse: replaces the key, not the folder path itself.
                string dataFolderToUse = "StudioDataFolder"; //key

                //check if studio is using external data folder instead of the default one.
                string studioDataFolderkey = string.Empty;

                //start with checking if we need to override the default key
                if(ReceivedArguments.Count(x => x.StartsWith("/AMStudioDataFolderKeyToUse:")) > 0)
                {
                    studioDataFolderkey = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/AMStudioDataFolderKeyToUse:"));
                    studioDataFolderkey = studioDataFolderkey.Substring("/AMStudioDataFolderKeyToUse:".Length);
                    dataFolderToUse = studioDataFolderkey; //override default
                }

                //get actual data folder
                string studioDataFolder = ConfigurationManager.AppSettings[dataFolderToUse];

                //reset data path to make sure the CLR dll is using the correct one
                string databasePath = string.Empty;
                if(ReceivedArguments.Count(x => x.StartsWith("/DatabasePath:")) > 0)
                {
                    databasePath = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/DatabasePath:"));
                    databasePath = databasePath.Substring("/DatabasePath:".Length);

                }

                string dbPath = string.Empty;
                string dbBackupPath = string.Empty;
                // Without /DatabasePath:, both paths come from DatabasesPathHelper using the
                // chosen key. With it, the backup path is made by text replacement, so jobs.sqlite
                // becomes jobs_backup.sqlite. A path without ".sqlite" gives a backup path equal
                // to the database path.
                if (string.IsNullOrEmpty(databasePath))
                {
                    DatabasesPathHelper databasesPathHelper = new DatabasesPathHelper();
                    dbPath = databasesPathHelper.GetPolyJetClientDatabasePath(dataFolderToUse);
                    dbBackupPath = databasesPathHelper.GetPolyJetClientDatabaseBackupPath(dataFolderToUse);
                }
                else
                {
                    dbPath = databasePath;
                    dbBackupPath = databasePath.Replace(".sqlite", "_backup.sqlite");
                }

                // The first argument always reads the StudioDataFolder setting, whatever key the
                // override chose. Only the service below gets the folder of the chosen key.
                CDbClr.SetDefaultDatabaseFilesPath(ConfigurationManager.AppSettings["StudioDataFolder"],
                                                   dbPath,
                                                   dbBackupPath);

                string port = string.Empty;

                // /UsePort: takes precedence over DefaultPortForService. The port stays a string
                // and is passed on without checks.
                if (ReceivedArguments.Count(x => x.StartsWith("/UsePort:")) > 0)
                {
                    port = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/UsePort:")).Substring("/UsePort:".Length);
                }
                else
                {
                    port = ConfigurationManager.AppSettings["DefaultPortForService"];
                }

                string objToPreviewPath = "";

                if (ReceivedArguments.Count(x => x.StartsWith("/TrayPath:")) > 0)
                {
                    objToPreviewPath = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/TrayPath:")).Substring("/TrayPath:".Length);
                    if (objToPreviewPath != "")
                    {
                        Logger.Instance.Info("Tray path to use: " + objToPreviewPath);
                    }
                }

                // A non-empty DefaultConnectedClientUid setting takes precedence, and /SrcMachine:
                // is read only when that setting is null or empty. A whitespace-only result is
                // turned into an empty string just below.
                string uidToUse = ConfigurationManager.AppSettings["DefaultConnectedClientUid"];
                if (string.IsNullOrEmpty(uidToUse))
                {
                    if (ReceivedArguments.Count(x => x.StartsWith("/SrcMachine:")) > 0)
                    {
                        uidToUse = ReceivedArguments.FirstOrDefault(x => x.StartsWith("/SrcMachine:")).Substring("/SrcMachine:".Length);
                        Logger.Instance.Info("Assembly Map work with machine: " + uidToUse);
                    }
                }

                if (string.IsNullOrWhiteSpace(uidToUse))
                {
                    uidToUse = string.Empty;
                }

                Logger.Instance.Info("Assembly Map work with DB Path: " + dbPath);

                assemblyMapService = new AssemblyMapService(port, uidToUse, studioDataFolder);

                // An empty /TrayPath: value behaves as if the argument were absent, so the service
                // is started instead.
                if (objToPreviewPath != "")
                {
                    assemblyMapService.PreviewFile(objToPreviewPath);
                }
                else
                {
                    assemblyMapService.Start();
                }

                Console.WriteLine("Write -1 and click enter to exit.");

                string readKey = string.Empty;
                // Only an exact "-1" line ends the wait. Stop runs only on this path, while
                // Dispose in finally also runs after any failure.
                while (readKey != "-1")
                {
                    readKey = Console.ReadLine();
                }

                assemblyMapService.Stop();
            }
            catch (Exception ex)
            {
                // Any exception from setup, start or preview is logged, and Main then ends
                // normally.
                Logger.Instance.Fatal("Failed to open AssemblyMapService", ex);
            }
            finally
            {
                if (assemblyMapService != null)
                    assemblyMapService.Dispose();
            }
        }
    }
}
