/*
 * Registers the add-ins for whichever VS versions the registry shows as installed, by running
 * external registration tools and then showing one localized summary box. Main reads the install
 * folders and calls check20provider or check40provider to run each tool's provider check. When a
 * check is accepted, Main calls do2008VSAIInstallation or do2010VSAIInstallation, which run the
 * registration, the help install and macconfigchange in order through runProcess. The helpers
 * share static fields instead of returning results: retCode holds the last exit code, two flags
 * record accepted registrations, and displayStrs and message feed the final box.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace RegisterIBMDatabaseAddIns
{
    /// <summary>
    /// Static fields hold the state of a single run, and the helpers read installDir and the
    /// not-installed flags that Main sets first.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Every tool path is built from this value. Registry.GetValue returns null when the key is
        /// absent, and the concatenations then yield paths that start with \install.
        /// </summary>
        private static string installDir;
        private static string VS80InstallDir = "";
        private static string VS90InstallDir = "";
        private static string VS10InstallDir = "";
        /// <summary>
        /// Overwritten by every provider check and every registration. Main reads it right after
        /// check20provider, and the install methods branch on it.
        /// </summary>
        private static int retCode = 0;
        /// <summary>
        /// Set only when a registration's exit code is accepted; Main picks the success message
        /// from these two flags.
        /// </summary>
        private static bool VSAI2008InstalledSuccessfully = false;
        private static bool VSAI2010InstalledSuccessfully = false;
        /// <summary>
        /// Tokens for the next loadString, where entry i replaces %(i+1). Helpers reassign it
        /// before showing warnings, so its final value depends on which branches ran.
        /// </summary>
        private static string[] displayStrs = new string[] { "2005,2008", "2010" };
        /// <summary>
        /// Text of the closing message box, set either by a success branch in Main or by
        /// getErrorMsg.
        /// </summary>
        private static string message = "";
        /// <summary>
        /// True when the matching folder value is null, empty or whitespace; read by Main,
        /// getErrorMsg and do2008VSAIInstallation.
        /// </summary>
        private static bool isVS2005NotInstalled = false;
        private static bool isVS2008NotInstalled = false;
        private static bool isVS2010NotInstalled = false;

        static void Main(string[] args)
        {
            try
            {
                // Opened first so that every later step, including the registry reads, is logged.
                Logger.openLog("RegisterIBMDatabaseAddIns");
                // error selects the failure summary. exepath and argument are filled by the
                // helpers through ref, and Main does not read them afterwards.
                bool error = false;
                String exepath = null;
                String argument = null;

                // Get IBM Common Tools installation directory.
                installDir = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IBM\\CommonTools", "INSTALLDIR", "");

                // Get the installation path of Visual Studio 2005.
                VS80InstallDir = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\8.0", "InstallDir", "");

                // Get the installation path of Visual Studio 2008.
                VS90InstallDir = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\9.0", "InstallDir", "");

                // Get the installation path of Visual Studio 2010.
                VS10InstallDir = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\10.0", "InstallDir", "");

                // A value such as "  " counts as not installed, for example when the key exists
                // but InstallDir is blank.
                isVS2005NotInstalled = (VS80InstallDir == null || VS80InstallDir.Trim().Length == 0);
                isVS2008NotInstalled = (VS90InstallDir == null || VS90InstallDir.Trim().Length == 0);
                isVS2010NotInstalled = (VS10InstallDir == null || VS10InstallDir.Trim().Length == 0);

                Logger.writeLineLog("installDir = " + installDir + ", VS80InstallDir = " + VS80InstallDir + ", VS90InstallDir = " + VS90InstallDir + ", VS10InstallDir = " + VS10InstallDir);

                // With neither older version present, only the 2010 registration can run.
                if (isVS2005NotInstalled && isVS2008NotInstalled)
                {
                    Logger.writeLineLog("VS2005 and VS2008 not installed");
                    //if VS2010 is not installed, return msg to the user VS not installed and exit
                    if (isVS2010NotInstalled)
                    {
                        Logger.writeLineLog("VS2010 not installed");
                        error = true;
                    }
                    else //when VS2010 is installed check for 4.0 provider first and if provider found call the VSAI 2010 help install. if not display correct message.
                    {
                        // error is set here only if the 4.0 provider check returns 10 or 11.
                        checkAndInstallVSAI2010(ref error, ref exepath, ref argument);
                    }
                }
                else
                {
                    Logger.writeLineLog("VS2005 or VS2008 installed");
                    // check20provider shows its own warning for codes 10 and 11 before returning.
                    retCode = check20provider(ref exepath, ref argument);
                    // if provider is not found
                    if (retCode > 9 && retCode < 12)
                    {
                        Logger.writeLineLog("Compatible 2.0 provider not installed");
                        //if VS2010 is not installed return msg to the user VS not installed and exit
                        if (isVS2010NotInstalled)
                        {
                            Logger.writeLineLog("VS2010 not installed");
                            error = true;
                        }
                        else //when VS2010 is installed check for 4.0 provider first and if provider found call the VSAI 2010 help install. if not display correct message.
                        {
                            Logger.writeLineLog("VS2010 installed");
                            checkAndInstallVSAI2010(ref error, ref exepath, ref argument);
                        }
                    }
                    else //if provider found
                    {
                        //Install VSAI2008
                        do2008VSAIInstallation();
                        // The 2010 registration runs only if its folder is set. A 4.0 provider
                        // failure there is not reported as an error, so the summary below depends
                        // only on the two success flags.
                        if (!isVS2010NotInstalled)
                        {
                            checkAndInstallVSAI2010(ref error, ref exepath, ref argument);
                            error = false; //no error, since VSAI 2008 is installled successfully
                        }
                    }
                }

                // A failure summary lists the installed versions, not the step that failed.
                if (error)
                {
                    Logger.writeLineLog("Error");
                    getErrorMsg(isVS2005NotInstalled, isVS2008NotInstalled, isVS2010NotInstalled);
                }
                else
                {
                    Logger.writeLineLog("No error");
                    // Success text names only the versions whose registration was accepted; the
                    // last else covers the case where none was accepted.
                    if (VSAI2008InstalledSuccessfully && VSAI2010InstalledSuccessfully)
                    {
                        // When both older versions are present, neither branch runs and
                        // displayStrs keeps its initial {"2005,2008","2010"}, since no helper
                        // reassigns it on a fully successful path.
                        if (isVS2005NotInstalled)
                        {
                            displayStrs = new string[] { "2008", "2010" };
                        }
                        else if (isVS2008NotInstalled)
                        {
                            displayStrs = new string[] { "2005", "2010" };
                        }
                        // The _MULTI keys take two tokens and the single keys take one.
                        message = CNLS.loadString("SUCCVSAIREG_MULTI", displayStrs);
                    }
                    else if (VSAI2008InstalledSuccessfully && !VSAI2010InstalledSuccessfully)
                    {
                        if (isVS2005NotInstalled)
                        {
                            displayStrs = new string[] { "2008" };
                            message = CNLS.loadString("SUCCVSAIREG", displayStrs);
                        }
                        else if (isVS2008NotInstalled)
                        {
                            displayStrs = new string[] { "2005" };
                            message = CNLS.loadString("SUCCVSAIREG", displayStrs);
                        }
                        else
                        {
                            // With both older folders present, the two versions become %1 and %2.
                            displayStrs = new string[] { "2005", "2008" };
                            message = CNLS.loadString("SUCCVSAIREG_MULTI", displayStrs);
                        }
                    }
                    else if (!VSAI2008InstalledSuccessfully && VSAI2010InstalledSuccessfully)
                    {
                        // Reached when only the 2010 registration was accepted, whether or not the
                        // 2008 one ran.
                        displayStrs = new string[] { "2010" };
                        message = CNLS.loadString("SUCCVSAIREG", displayStrs);
                    }
                    else
                    {
                        // With no registration accepted, the failure text is built from the
                        // installed versions, as in the error branch.
                        getErrorMsg(isVS2005NotInstalled, isVS2008NotInstalled, isVS2010NotInstalled);
                    }
                }
                // The same title key is used for success and failure. If anything above throws,
                // this box is skipped.
                System.Windows.Forms.MessageBox.Show(message, CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"));
            }
            catch (Exception exc)
            {
                // One such exception is an IOException from CNLS when the resource file cannot be
                // opened; it is logged and written to standard error.
                Logger.writeLineLog(exc.Message);
                Console.Error.WriteLine(exc.Message);
            }
            finally
            {
                // Runs on every exit path, so the finished line is written and the file closed.
                Logger.closeLog("RegisterIBMDatabaseAddIns");
            }
        }

        /// <summary>
        /// Runs the 4.0 provider check and, unless it returns 10 or 11, the 2010 registration. It
        /// only ever sets error to true, never back to false.
        /// </summary>
        private static void checkAndInstallVSAI2010(ref bool error, ref String exepath, ref String argument)
        {
            retCode = check40provider(ref exepath, ref argument);
            // if provider is not found return msg to the user
            if (retCode > 9 && retCode < 12)
            {
                error = true;
            }
            else
            {
                do2010VSAIInstallation();
            }
        }

        /// <summary>
        /// check 20 provider
        /// </summary>
        /// <param name="exepath"></param>
        /// <param name="argument"></param>
        /// <returns></returns>
        private static int check20provider(ref String exepath, ref String argument)
        {
            // The 2.0 tool lives directly under install, while the 4.0 one lives under
            // install\netf40.
            exepath = installDir + "\\install" + "\\commonToolReg.exe";
            argument = "/checkprovider";
            // The console message is empty; the outcome is reported by the boxes below or by the
            // caller.
            retCode = runProcess(exepath, argument, "");
            //PROVIDER_NOT_INSTALLED
            if (retCode == 10) // provider not found
            {
                // Token order matters: here the VS versions fill %1 and the provider version fills
                // %2, while the mismatch message below takes them the other way round.
                displayStrs = new string[] { "2005,2008", "2.0" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_NO_PROVIDER", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("To install IBM Database Add-Ins for Visual Studio, you must have one of the following 2.0 providers installed: IBM Data Server Provider for .Net.");
            }
            //PROVIDER_LEVEL_MISMATCH
            else if (retCode == 11) // proider level mismatch 
            {
                displayStrs = new string[] { "2.0", "2005,2008" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PROVIDER_DIFF_LEVEL", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Versions of 2.0 provider and executing assembly are not the same.");
            }
            // The code is both returned and left in the shared retCode.
            return retCode;
        }

        /// <summary>
        /// Check 40 provider
        /// </summary>
        /// <param name="exepath"></param>
        /// <param name="argument"></param>
        /// <returns></returns>
        private static int check40provider(ref String exepath, ref String argument)
        {

            // Same check as check20provider, but it runs the netf40 copy of the tool and uses 2010
            // and 4.0 as tokens.
            exepath = installDir + "\\install" + "\\netf40" + "\\commonToolReg.exe";
            argument = "/checkprovider";
            retCode = runProcess(exepath, argument, "");
            //PROVIDER_NOT_INSTALLED
            if (retCode == 10) // provider not found
            {
                displayStrs = new string[] { "2010", "4.0" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_NO_PROVIDER", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("To install IBM Database Add-Ins for Visual Studio, you must have one of the following 4.0 providers installed: IBM Data Server Provider for .Net.");
            }
            //PROVIDER_LEVEL_MISMATCH
            else if (retCode == 11) // proider level mismatch 
            {
                displayStrs = new string[] { "4.0", "2010" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PROVIDER_DIFF_LEVEL", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Versions of 4.0 provider and executing assembly are not the same.");
            }
            return retCode;
        }

        /// <summary>
        /// Fills displayStrs from the installed versions and picks the message key by the token
        /// count.
        /// </summary>
        private static void getErrorMsg(bool isVS2005NotInstalled, bool isVS2008NotInstalled, bool isVS2010NotInstalled)
        {
            displayStrs = getDisplayStr(isVS2005NotInstalled, isVS2008NotInstalled, isVS2010NotInstalled);

            // For example, {"2005","2010"} gives FAILVSAIREG_MULTI and {"2010"} gives FAILVSAIREG.
            if (displayStrs.Length > 1)
            {
                message = CNLS.loadString("FAILVSAIREG_MULTI", displayStrs);
            }
            else
            {
                message = CNLS.loadString("FAILVSAIREG", displayStrs);
            }
        }

        /// <summary>
        /// Exactly one branch matches, one for each set of installed versions.
        /// </summary>
        private static string[] getDisplayStr(bool isVS2005NotInstalled, bool isVS2008NotInstalled, bool isVS2010NotInstalled)
        {
            //VS 2005,2008 installed and VS2010 not installed
            if ((!isVS2005NotInstalled) && (!isVS2008NotInstalled) && (isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2005", "2008" };
            }

            //VS 2005 installed and VS2008,2010 not installed
            if ((!isVS2005NotInstalled) && (isVS2008NotInstalled) && (isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2005" };
            }

            //VS 2005, 2010 installed and VS2008 not installed
            if ((!isVS2005NotInstalled) && (isVS2008NotInstalled) && (!isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2005", "2010" };
            }

            //VS 2008 installed and VS2005,2010 not installed
            if ((isVS2005NotInstalled) && (!isVS2008NotInstalled) && (isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2008" };
            }

            //VS 2008, 2010 installed and VS2005 not installed
            if ((isVS2005NotInstalled) && (!isVS2008NotInstalled) && (!isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2008", "2010" };
            }
            //VS 2010 installed and VS2005,2008 not installed
            if ((isVS2005NotInstalled) && (isVS2008NotInstalled) && (!isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2010" };
            }

            //none of VS 2005, 2008, 2010 installed
            if ((isVS2005NotInstalled) && (isVS2008NotInstalled) && (isVS2010NotInstalled))
            {
                // No folder present and all three present yield the same two tokens.
                displayStrs = new string[] { "2005,2008", "2010" };
            }

            //VS 2005, 2008, 2010 installed
            if ((!isVS2005NotInstalled) && (!isVS2008NotInstalled) && (!isVS2010NotInstalled))
            {
                displayStrs = new string[] { "2005,2008", "2010" };
            }

            // Returns the shared field itself, which getErrorMsg then assigns back to displayStrs.
            return displayStrs;
        }

        /// <summary>
        /// Reports true when the package subkey under the 8.0 key can be opened; only its presence
        /// is tested.
        /// </summary>
        private static bool checkIfVSAI2008Installed()
        {
            RegistryKey reg;
            string pkgpath = @"SOFTWARE\Microsoft\VisualStudio\8.0\Packages\{109809AA-6C79-4287-ACE1-F34A725EE0A9}";
            reg = Registry.LocalMachine.OpenSubKey(pkgpath);
            if (reg != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same presence test, for a package subkey under the 10.0 key.
        /// </summary>
        private static bool checkIfVSAI2010Installed()
        {
            RegistryKey reg;
            string pkgpath = @"SOFTWARE\Microsoft\VisualStudio\10.0\Packages\{1a1d2d85-ed10-48c5-83cf-b916629793cd}";
            reg = Registry.LocalMachine.OpenSubKey(pkgpath);
            if (reg != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// VSAI 2008 installation
        /// </summary>
        private static void do2008VSAIInstallation()
        {
            String exepath = installDir + "\\install" + "\\commonToolReg.exe";
            // installDir is wrapped in quotes so a folder with spaces stays one argument, for
            // example -Dinstalldir="C:\Program Files\X".
            String argument = "/commontoolinstall" + " -Dinstalldir=\"" + installDir + "\"";
            // The console text is printed before the tool starts, and retCode decides which branch
            // follows.
            retCode = runProcess(exepath, argument, "Registering IBM Database Add-Ins for Visual Studio" + "\n");

            // Only exit code 0 marks the 2008 registration as accepted.
            if (retCode == 0)
            {
                VSAI2008InstalledSuccessfully = true;
                Logger.writeLineLog("Do VSAI 2008 Help Install.");
                argument = "/VSAI2008Helpinstall";
                // The exit codes of the help install and macconfigchange runs are not checked and
                // do not affect the success flag.
                runProcess(exepath, argument, "");

                //Native binaries might be changed, so call macconfigchange
                Logger.writeLineLog("call 2.0 macConfigChange");
                String path = installDir + "\\bin" + "\\macconfigchange";
                String argument1 = " -toolspath \"" + installDir + "\\bin\"";
                // argument1 passes the bin folder, in quotes, as the tools path.
                runProcess(path, argument1, "");
            }
            else if (retCode == 2)
            {
                // Exit code 2 shows the prerequisite warning with both VS groups as tokens.
                displayStrs = new string[] { "2005,2008", "2010" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PREREQ", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("VS installDir is null.");
            }
            else if (retCode == 6)
            {
                // Exit code 6 names the one older version present. When both are present, neither
                // if runs and displayStrs keeps its entry value, which on the only call from Main
                // is the initial {"2005,2008","2010"}.
                if (isVS2005NotInstalled)
                {
                    displayStrs = new string[] { "2008" };
                }
                if (isVS2008NotInstalled)
                {
                    displayStrs = new string[] { "2005" };
                }
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_COMMON_TOOL_ADD_KEY_ERROR", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Error occured while installing 2.0 common tools.");
            }
            else if (retCode == 7)
            {
                // Exit code 7 uses the 2.0 provider as the token.
                displayStrs = new string[] { "2.0" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PROVIDER_MODIFY_KEY_ERROR", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Error occured while installing 2.0 provider specific vs.net entries.");
            }
            else
            {
                // Any other code, including -1 from runProcess, still runs the help install and
                // macconfigchange but leaves the success flag false, so Main does not report 2008
                // as registered.
                Logger.writeLineLog("Unspecified error.");
                Logger.writeLineLog("Some problem might have occured due to toolbox registration." +
                    "Check commontoolreg log for more details. " +
                     "We will still continue to call maconfigchange and help install");

                Logger.writeLineLog("Do VSAI 2008 Help Install.");
                argument = "/VSAI2008Helpinstall";
                runProcess(exepath, argument, "");

                //Native binaries might be changed, so call macconfigchange
                Logger.writeLineLog("call 2.0 macConfigChange");
                String path = installDir + "\\bin" + "\\macconfigchange";
                String argument1 = " -toolspath \"" + installDir + "\\bin\"";
                runProcess(path, argument1, "");
            }
        }

        /// <summary>
        /// VSAI 2010 installation
        /// </summary>
        private static void do2010VSAIInstallation()
        {
            // Same sequence as do2008VSAIInstallation, using the netf40 tool and the bin\netf40
            // folder.
            String exepath = installDir + "\\install" + "\\netf40" + "\\commonToolReg.exe";
            String argument = "/commontoolinstall" + " -Dinstalldir=\"" + installDir + "\"";
            retCode = runProcess(exepath, argument, "Registering IBM Database Add-Ins for Visual Studio 2010" + "\n");

            // Unlike the 2008 path, exit code 12 is accepted as success alongside 0.
            if ((retCode == 0) || (retCode == 12))
            {
                VSAI2010InstalledSuccessfully = true;

                Logger.writeLineLog("Do VSAI 2010 Help Install.");
                argument = "/VSAI2010Helpinstall";
                runProcess(exepath, argument, "");

                //Native binaries might be changed, so call macconfigchange
                Logger.writeLineLog("call 4.0 macConfigChange");
                String path = installDir + "\\bin" + "\\netf40" + "\\macconfigchange";
                String argument1 = " -toolspath \"" + installDir + "\\bin\\netf40\"";
                runProcess(path, argument1, "");
            }
            else if (retCode == 2)
            {
                displayStrs = new string[] { "2005,2008", "2010" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PREREQ", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("VS installDir is null.");
            }
            else if (retCode == 6)
            {
                // Code 6 here names 2010 alone.
                displayStrs = new string[] { "2010" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_COMMON_TOOL_ADD_KEY_ERROR", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Error occured while installing 4.0 common tools.");
            }
            else if (retCode == 7)
            {
                // Code 7 here uses the 4.0 provider as the token.
                displayStrs = new string[] { "4.0" };
                System.Windows.Forms.MessageBox.Show(CNLS.loadString("VSAI_PROVIDER_MODIFY_KEY_ERROR", displayStrs), CNLS.loadString("VSAI_REGISTER_ERRMSGTITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Logger.writeLineLog("Error occured while installing 4.0 provider specific vs.net entries.");
            }
            else
            {
                // As in the 2008 path, other codes still run the follow-up tools without setting
                // the success flag.
                Logger.writeLineLog("Unspecified error.");
                Logger.writeLineLog("Some problem might have occured due to toolbox registration." +
                    "Check commontoolreg log for more details. " +
                     "We will still continue to call maconfigchange and help install");

                Logger.writeLineLog("Do VSAI 2010 Help Install.");
                argument = "/VSAI2010Helpinstall";
                runProcess(exepath, argument, "");

                //Native binaries might be changed, so call macconfigchange
                Logger.writeLineLog("call 4.0 macConfigChange");
                String path = installDir + "\\bin" + "\\netf40" + "\\macconfigchange";
                String argument1 = " -toolspath \"" + installDir + "\\bin\\netf40\"";
                runProcess(path, argument1, "");
            }
        }

        /// <summary>
        /// starts external process
        /// </summary>
        /// <param name="path"></param>
        /// <param name="argument"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static int runProcess(String path, String argument, String message)
        {
            // Writes message without a newline, so callers end it with \n; an empty string prints
            // nothing.
            Console.Write(message);
            Logger.writeLineLog("path = " + path + ", argument = " + argument);
            // Stays -1 if the process cannot be created, started or waited on, and callers treat
            // -1 like any unlisted exit code.
            int exitCode = -1;
            try
            {
                ProcessStartInfo procSInfo = new ProcessStartInfo(path, argument);
                Process proc = new Process();

                // No console window is shown for the child tool.
                procSInfo.CreateNoWindow = true;
                procSInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = procSInfo;
                proc.Start();

                // Blocks until the tool exits, so each step finishes before the next one starts
                // and retCode reflects that step.
                proc.WaitForExit();
                exitCode = proc.ExitCode;
                proc.Close();
                Logger.writeLineLog("\nexitCode for path " + path + " is " + exitCode);
            }
            catch (Exception exc)
            {
                // Failures are only logged; the -1 result carries the failure back to the caller.
                Logger.writeLineLog(exc + " exitCode is " + exitCode);
            }
            return exitCode;
        }
    }
}
