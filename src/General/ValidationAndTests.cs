/*
 * Runs setup checks that report progress through a BackgroundWorker the caller assigns, and tests
 * folder write access in two ways. The ERP and login checks return true when something is wrong,
 * and LoginUITest passes on the TestCredentials result unchanged.
 * ConfirmUserRuleAccessToSpesifiedLoaction reads access rules, while IsDirectoryWritable actually
 * creates a file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace WeldeVio.General
{
    public class ValidationAndTests
    {

        TestCredentials testCredentials = new TestCredentials();
        /// <summary>
        /// Has to be assigned, with progress reporting enabled, before either UI test runs, since
        /// both call ReportProgress without checks.
        /// </summary>
        public BackgroundWorker backgroundWorker;

        /// <summary>
        /// Returns false when an ERP name is configured and true when none is, so true signals the
        /// problem.
        /// </summary>
        public bool ErpSelectionUITest()
        {
            backgroundWorker.ReportProgress(10, "Start testing ERP selection...");
            string erpOption = ConfigurationsOptions.ERP;
            if (erpOption != null)
            {
                backgroundWorker.ReportProgress(10, "ERP Option Good...");
                return false;
            }
            else
            {
                backgroundWorker.ReportProgress(10, "No ERP Selected or Saved to App config...");
                return true;
            }
        }

        /// <summary>
        /// False means the login worked, true that the reply was not the success text, and null
        /// that the instance name or token was missing; each case posts its own progress message.
        /// </summary>
        public Boolean? LoginUITest()
        {
            backgroundWorker.ReportProgress(10, "Start testing Login...");
            Boolean? isComplete = testCredentials.TestCognitoCredentials();
            if (isComplete.HasValue)
            {
                if (!isComplete.Value)
                {
                    backgroundWorker.ReportProgress(10, "Login Good");
                }
                else if (isComplete.Value)
                {
                    backgroundWorker.ReportProgress(10, "Login failed, no response");
                }
            }


            if (!isComplete.HasValue)
            {
                backgroundWorker.ReportProgress(10, "Login failed, details not specified");
            }
            return isComplete;
        }

        /// <summary>
        /// Walks explicit and inherited rules as account names, and the first rule for the user or
        /// one of their groups that includes WriteData decides: an allowing rule gives true, a
        /// denying one false. With no such rule the result is false.
        /// </summary>
        public bool ConfirmUserRuleAccessToSpesifiedLoaction(string path)
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            string userName = principal.Identity.Name;
            DirectoryInfo directoryInfo = new DirectoryInfo(path);

            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl(AccessControlSections.All);
            AuthorizationRuleCollection rules = directorySecurity.GetAccessRules(true, true, typeof(NTAccount));

            foreach (AuthorizationRule rule in rules)
            {
                // A rule may name the user or one of the user's groups.
                if (rule.IdentityReference.Value.Equals(userName, StringComparison.CurrentCultureIgnoreCase) || principal.IsInRole(rule.IdentityReference.Value))
                {
                    FileSystemAccessRule fsRule = (FileSystemAccessRule)rule;
                    if ((fsRule.FileSystemRights & FileSystemRights.WriteData) > 0 && fsRule.AccessControlType != AccessControlType.Deny)
                    {
                        Console.WriteLine(String.Format("{0} has write access to {1}", userName, path));
                        return true;
                    }
                    // A rule without write rights says nothing of write access; the next rule may grant it.
                    else if ((fsRule.FileSystemRights & FileSystemRights.WriteData) > 0)
                    {
                        Logging.Log(String.Format("{0} does not have write access to {1}", userName, path));
                        Console.WriteLine(String.Format("{0} does not have write access to {1}", userName, path));
                        return false;
                    }
                }
            }

            Logging.Log(String.Format("{0} does not have write access to {1}", userName, path));
            return false;
        }

        /// <summary>
        /// The randomly named file is opened with DeleteOnClose, so it is removed when the using
        /// block closes it; any failure returns false unless throwIfFails asks for the exception.
        /// </summary>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }
    }
}
