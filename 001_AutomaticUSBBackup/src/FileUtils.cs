using System;
using USBDetector;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Experimental.IO;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace AutomaticUSBBackup {
    class FileUtils {
        /// <summary>
        /// Keeps only the last path segment of the Desktop folder, e.g. "C:\Home\Desktop" gives
        /// "Desktop". If the path has no backslash, LastIndexOf returns -1 and the whole path is
        /// kept. The result is the Text and Tag of the desktop root node, and convertSpecialPaths
        /// uses it to map between tree text and real paths.
        /// </summary>
        private static string desktopText = Environment.GetFolderPath(Environment.SpecialFolder.Desktop).Substring(Environment.GetFolderPath(Environment.SpecialFolder.Desktop).LastIndexOf("\\") + 1);
        /// <summary>
        /// Same as desktopText but for the Personal (documents) folder, e.g. "C:\Home\Documents"
        /// gives "Documents".
        /// </summary>
        private static string mMyDocumentText = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Substring(Environment.GetFolderPath(Environment.SpecialFolder.Personal).LastIndexOf("\\") + 1);

        private static byte[] OrAutorunDriveLetter(BitArray BOrig, bool disableAutoplay) {
            int indexOfDrive = Convert.ToInt16(Settings.current.DirToBackupTo.ToLower()[0]) - Convert.ToInt16('a');
            BOrig.Set(indexOfDrive, disableAutoplay);

            byte[] myBytes = new byte[4];
            BOrig.CopyTo(myBytes, 0);

            return myBytes;
        }

    
        /// <summary>
        /// Each entry gets a fresh BackgroundWorker, which has no cancellation pending, so the walk
        /// cannot be stopped from outside. Results are summed with BackupInfo's + operator. An
        /// empty list returns an empty BackupInfo.
        /// </summary>
        public static BackupInfo GetEstimatesFromList(List<string> LS ) {
            BackupInfo BI = new BackupInfo();

            foreach (string S in LS) {
                BI += GetEstimates(S, new BackgroundWorker());
            }

            return BI;
        }

        /// <summary>
        /// A directory is sized recursively. An existing file counts as one file with its length.
        /// Any other path gives an empty BackupInfo. If reading the file length throws, the error
        /// is logged and the returned BackupInfo keeps its default values instead of failing the
        /// caller.
        /// </summary>
        public static BackupInfo GetEstimates(string I, BackgroundWorker BW) {
            if(LongPathDirectory.Exists(I)) 
                return GetItemStats(I, BW);
            else if(LongPathFile.Exists(I)) {
                BackupInfo BI = new BackupInfo();
                try {
                    BI.TotalSizeBytes = LongPathFile.GetFileLength(I);
                    BI.NumberOfFiles = 1;
                }
                catch (Exception ex) {
                    Settings.Log(ex.Message, false);
                }
                return BI;
            }

            return new BackupInfo();
        }

        /// <summary>
        /// Depth-first walk: first the files directly in the directory, then a recursive call per
        /// subdirectory, with the results added together. If the top-level file listing throws, the
        /// error is logged and an empty result is returned, so that directory's subdirectories are
        /// skipped as well. A single unreadable file is logged and skipped.
        /// </summary>
        private static BackupInfo GetItemStats(string di, BackgroundWorker BW) {
            BackupInfo BI = new BackupInfo();
            List<string> LS = new List<string>();
            try {
                LS.AddRange(LongPathDirectory.GetFiles(di, "*", SearchOption.TopDirectoryOnly));
            }
            catch (Exception ex) {
                Settings.Log(ex.Message, false);
                return BI;
            }

            foreach (string S in LS) {
                // Cancellation is checked before each file, so a cancelled walk returns the
                // partial totals gathered so far.
                if (BW.CancellationPending)
                    break;
                try {
                    if (LongPathFile.Exists(S)) {
                        BI.TotalSizeBytes += LongPathFile.GetFileLength(S);
                        BI.NumberOfFiles++;
                    }
                }
                catch (Exception ex) {
                    Settings.Log(ex.Message, false);
                }
            }

            // Subdirectory enumeration is outside any try block, so an exception here reaches the
            // caller. A cancelled nested call returns its partial sum, and this loop then stops at
            // its own next check.
            foreach (string S in LongPathDirectory.EnumerateDirectories(di)) {
                if (BW.CancellationPending)
                    break;
                BI = BI + GetItemStats(S, BW);
            }
            return BI;
        }

        /// <summary>
        /// Same as the three-argument overload with USB drives shown.
        /// </summary>
        public static void CreateTree(TreeView treeView, bool localFilesTreeView) {
            CreateTree(treeView, localFilesTreeView, true); 
        }

        /// <summary>
        /// Rebuilds the root level only. Every expandable root gets one empty-text placeholder
        /// child so the expand arrow shows. EnumerateDirectory replaces that placeholder with real
        /// children on expansion, and ToggleTreeNodeInEntireTreeUsingText treats "exactly one child
        /// with empty text" as "not yet expanded".
        /// </summary>
        public static void CreateTree(TreeView treeView, bool localFilesTreeView, bool showusb) {
            treeView.Nodes.Clear();

            if (localFilesTreeView) {
                // In USB-to-local mode the only root is the USB drive. Substring(0, 2) takes "E:"
                // from a path like "E:\", so currentUSBDrivePath must have at least two
                // characters. FullPathUsingName later turns the Name "E:" into "E:\".
                if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal) {
                    ThreeStateTreeNode tSTN = new ThreeStateTreeNode();
                    tSTN.Text = Settings.current.currentUSBDrivePath.Substring(0, 2) + Settings._SELECT_WHOLE_LOCAL_USB_DRIVE_STRING;
                    tSTN.Name = Settings.current.currentUSBDrivePath.Substring(0, 2);
                    tSTN.Nodes.Add("");
                    tSTN.State = CheckBoxState.Unchecked;
                    treeView.Nodes.Add(tSTN);
                    return;
                }
                else {
                    // Text shows only the folder name, while Name holds the full path without a
                    // trailing backslash, so FullPathUsingName builds real file system paths for
                    // its children.
                    ThreeStateTreeNode desktopTreeNode = new ThreeStateTreeNode();
                    desktopTreeNode.Text = desktopText;
                    desktopTreeNode.Tag = desktopText;
                    desktopTreeNode.Name = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                    desktopTreeNode.Nodes.Add("");
                    desktopTreeNode.ImageIndex = 1;
                    desktopTreeNode.SelectedImageIndex = 1;
                    desktopTreeNode.State = CheckBoxState.Unchecked;
                    treeView.Nodes.Add(desktopTreeNode);

                    ThreeStateTreeNode myDocumentsTreeNode = new ThreeStateTreeNode();
                    myDocumentsTreeNode.Text = mMyDocumentText;
                    myDocumentsTreeNode.Tag = mMyDocumentText;
                    myDocumentsTreeNode.Name = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    myDocumentsTreeNode.ImageIndex = 2;
                    myDocumentsTreeNode.SelectedImageIndex = 2;
                    myDocumentsTreeNode.State = CheckBoxState.Unchecked;
                    myDocumentsTreeNode.Nodes.Add("");
                    treeView.Nodes.Add(myDocumentsTreeNode);

                    ThreeStateTreeNode networkTreeNode;
                    // The network root has an empty Name, so FullPathUsingName leaves it out of
                    // built paths. CanCheck is false, so ThreeStateTreeView.OnAfterCheck undoes
                    // user checks on it. EnumerateDirectory recognises network levels by comparing
                    // Text with fixed strings.
                    if (Settings.current.displayNetwork) {
                        networkTreeNode = new ThreeStateTreeNode();
                        networkTreeNode.Text = Properties.Resources.MyNetworkPlaces;
                        networkTreeNode.Tag = "My Network Places";
                        networkTreeNode.Name = ""; //Give no custom name for this item
                        networkTreeNode.ImageIndex = 5;
                        networkTreeNode.SelectedImageIndex = 5;
                        networkTreeNode.State = CheckBoxState.Unchecked;
                        networkTreeNode.Checked = false;
                        networkTreeNode.CanCheck = false;
                        networkTreeNode.Nodes.Add("");
                        treeView.Nodes.Add(networkTreeNode);
                    }

                    //Determine if each NODE is removable or not
                    List<string> usbDetected = Detector.getDrives();

                    // Adds one root per drive. CD-ROMs get icon 7. A fixed drive whose letter is
                    // in the USB list, and every removable drive, gets icon 8 and is added only
                    // when showusb is true. Other fixed drives get icon 0. Other drive types keep
                    // the default icon and are always added.
                    ThreeStateTreeNode adtn;
                    bool shouldAdd;
                    string s;
                    foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                        adtn = new ThreeStateTreeNode();
                        shouldAdd = true;

                        if (drive.DriveType == DriveType.CDRom) {
                            adtn.ImageIndex = 7;
                            adtn.SelectedImageIndex = 7;
                        }
                        else if (drive.DriveType == DriveType.Fixed) {
                            // The drive is matched as a one-letter string such as "E" from "E:\".
                            // List.Contains is case-sensitive.
                            s = "" + drive.Name[0];
                            if (usbDetected.Contains(s)) {
                                adtn.ImageIndex = 8;
                                adtn.SelectedImageIndex = 8;
                                shouldAdd = false;
                            }
                            else {
                                adtn.ImageIndex = 0;
                                adtn.SelectedImageIndex = 0;
                            }
                        }
                        else if (drive.DriveType == DriveType.Removable) {
                            adtn.ImageIndex = 8;
                            adtn.SelectedImageIndex = 8;
                            shouldAdd = false;
                        }

                        // Text and Name are e.g. "C:" (from "C:\"), which FindTreeNodeUsingText
                        // matches and FullPathUsingName turns back into "C:\".
                        adtn.Text = StripLastSlash(drive.Name);
                        adtn.Name = StripLastSlash(drive.Name);
                        adtn.Nodes.Add("");
                        adtn.State = CheckBoxState.Unchecked;
                        if (shouldAdd || showusb)
                            treeView.Nodes.Add(adtn);
                    }
                }
            }
            else { //Browse the backup archive
                // The archive root's Name is the backup folder, so paths built under it are rooted
                // in the archive location.
                ThreeStateTreeNode tSTN = new ThreeStateTreeNode();
                tSTN.Text = Settings._SELECT_WHOLE_ARCHIVE;
                tSTN.Name = FileUtils.StripLastSlash(Settings.current.DirToBackupTo);
                tSTN.State = CheckBoxState.Unchecked;
                tSTN.Nodes.Add("");
                treeView.Nodes.Add(tSTN);
            }
        }

        /// <summary>
        /// Fills a node's children when it is expanded. Network nodes follow a fixed chain by Text:
        /// network places, then entire network, then Windows network, then domains, then machines
        /// (children of the Windows network's children), then shares (one level deeper).
        /// networkPathExpanded stops these nodes from also being listed as file system folders. All
        /// other nodes are listed from disk or from the archive, depending on localFilesTreeView.
        /// </summary>
        public static void EnumerateDirectory(ThreeStateTreeNode parentNode, TreeView treeView, bool localFilesTreeView) {

            bool networkPathExpanded = false;


            //Expanding the network paths
            if (parentNode.Text == "My Network Places") {
                networkPathExpanded = true;
                // Clearing first removes the placeholder child, and any children from an earlier
                // expansion, before real children are added.
                parentNode.Nodes.Clear();
                ThreeStateTreeNode entireNetworkTreeNode = new ThreeStateTreeNode();
                entireNetworkTreeNode.Tag = "Entire Network";
                entireNetworkTreeNode.Text = "Entire Network";
                entireNetworkTreeNode.State = CheckBoxState.Unchecked;
                entireNetworkTreeNode.Checked = false;
                entireNetworkTreeNode.CanCheck = false;
                entireNetworkTreeNode.Name = ""; //Give no custom name for this item
                entireNetworkTreeNode.Nodes.Add("");
                parentNode.Nodes.Add(entireNetworkTreeNode);
            }
            else if (parentNode.Text == "Entire Network") {
                networkPathExpanded = true;
                parentNode.Nodes.Clear();
                ThreeStateTreeNode mswNetworkTreeNode = new ThreeStateTreeNode();
                mswNetworkTreeNode.Tag = "Microsoft Windows Network";
                mswNetworkTreeNode.Text = "Microsoft Windows Network";
                mswNetworkTreeNode.CanCheck = false;
                mswNetworkTreeNode.State = CheckBoxState.Unchecked;
                mswNetworkTreeNode.Checked = false;
                mswNetworkTreeNode.Name = ""; //Give no custom name for this item
                mswNetworkTreeNode.Nodes.Add("");
                parentNode.Nodes.Add(mswNetworkTreeNode);
            }
            else if (parentNode.Text == "Microsoft Windows Network") {
                networkPathExpanded = true;
                parentNode.Nodes.Clear();

                ServerEnum mySe = new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_NETWORK, "");

                // Only domain entries are kept. The domain name is the text before the first "|".
                // An entry without "|" makes IndexOf return -1, and Substring then throws.
                foreach (string resource in mySe) {
                    if (resource.Contains("RESOURCEDISPLAYTYPE_DOMAIN")) {
                        string domain = resource.Substring(0, resource.IndexOf("|"));

                        ThreeStateTreeNode mswNetworkTreeNode = new ThreeStateTreeNode();
                        mswNetworkTreeNode.Text = domain;
                        mswNetworkTreeNode.Tag = domain;
                        mswNetworkTreeNode.CanCheck = false;
                        // The domain Name gets two leading backslashes, e.g. "\\WG". With a
                        // machine Name "\PC" and a share Name "share", FullPathUsingName yields
                        // "\\WG\\PC\share". ConvertNetworkItemToFileSystem turns that into the UNC
                        // path "\\PC\share".
                        mswNetworkTreeNode.Name = "\\\\" + domain;
                        // Children copy the parent's check state, so expanding a checked node
                        // shows checked children.
                        mswNetworkTreeNode.State = parentNode.State;
                        mswNetworkTreeNode.Nodes.Add(new ThreeStateTreeNode(""));

                        parentNode.Nodes.Add(mswNetworkTreeNode);
                    }
                }
            }

            // Runs in addition to the Text checks above. For the three fixed network nodes the
            // parent is not the Windows network node, so no node is handled twice.
            if (parentNode.Parent != null) {
                if (parentNode.Parent.Text == "Microsoft Windows Network") {
                    networkPathExpanded = true;
                    parentNode.Nodes.Clear();
                    string mWorkgroup = parentNode.Text;

                    ServerEnum mySe = new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER, mWorkgroup);
                    foreach (string resource in mySe) {
                        if (!resource.Contains("-share")) {
                            // Entries without "-share" are machines. The first two characters of
                            // the entry are dropped to get the name, which is stored with a single
                            // leading backslash (see the domain Name above).
                            string machineName = resource.Substring(2);
                            ThreeStateTreeNode mswNetworkTreeNode = new ThreeStateTreeNode();
                            mswNetworkTreeNode.Text = machineName;
                            mswNetworkTreeNode.Tag = machineName;
                            mswNetworkTreeNode.CanCheck = false;
                            mswNetworkTreeNode.Name = "\\" + machineName;
                            parentNode.Nodes.Add(mswNetworkTreeNode);
                            mswNetworkTreeNode.State = parentNode.State;
                            mswNetworkTreeNode.Nodes.Add(new ThreeStateTreeNode(""));
                        }
                    }
                }
                else if (parentNode.Parent.Parent != null && parentNode.Parent.Parent.Text == "Microsoft Windows Network") {
                    networkPathExpanded = true;
                    parentNode.Nodes.Clear();
                    string mWorkgroup = parentNode.Parent.Text;
                    string mMachine = parentNode.Text;

                    ServerEnum mySe = new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER, mWorkgroup);
                    foreach (string resource in mySe) {
                        if (resource.Contains(mMachine) && resource.Contains("-share")) {
                            // Skips the machine name plus three characters, e.g. 6 characters for
                            // machine "PC1", then removes the "-share" marker to leave the share
                            // name.
                            string shareName = resource.Substring(mMachine.Length + 3);
                            shareName = shareName.Replace("-share","");

                            ThreeStateTreeNode mswNetworkTreeNode = new ThreeStateTreeNode();
                            mswNetworkTreeNode.Text = shareName;
                            mswNetworkTreeNode.Tag = shareName;
                            mswNetworkTreeNode.Name = shareName;
                            mswNetworkTreeNode.State = parentNode.State;
                            parentNode.Nodes.Add(mswNetworkTreeNode);
                            mswNetworkTreeNode.Nodes.Add(new ThreeStateTreeNode(""));
                        }
                    }
                }
            }


            //Expanding the anything else!
            if (!networkPathExpanded) {
                // Builds the node's path from Names and converts the tree form "\\WG\\PC\share" to
                // "\\PC\share". Local paths like "C:\Data" pass through unchanged.
                string d = ConvertNetworkItemToFileSystem(FileUtils.FullPathUsingName(parentNode));
                
                if (localFilesTreeView) {
                    Console.WriteLine(Properties.Resources.GetDirectories + d);
                    // A missing directory, such as a file node or a stale entry, returns before
                    // Clear, leaving the node's children as they were.
                    if (!LongPathDirectory.Exists(d))
                        return;

                    // Subdirectories come first, each with a placeholder so it can be expanded
                    // later. Then files come, without placeholders. Items with the System
                    // attribute are hidden unless displaySystemFiles is set.
                    parentNode.Nodes.Clear();
                    foreach (string S in LongPathDirectory.GetDirectories(d, "*", SearchOption.TopDirectoryOnly)) {
                        if ((LongPathDirectory.GetAttributes(S) & FileAttributes.System) == FileAttributes.System && !Settings.current.displaySystemFiles)
                            continue;
                        ThreeStateTreeNode myTempThreeStateTreeNode = new ThreeStateTreeNode();
                        myTempThreeStateTreeNode.Text = LongPathDirectory.GetName(S);
                        myTempThreeStateTreeNode.Name = LongPathDirectory.GetName(S);
                        myTempThreeStateTreeNode.Checked = !(parentNode.State == CheckBoxState.Unchecked);
                        myTempThreeStateTreeNode.Nodes.Add("");
                        myTempThreeStateTreeNode.ImageIndex = 3;
                        myTempThreeStateTreeNode.SelectedImageIndex = 3;
                        myTempThreeStateTreeNode.State = parentNode.State;
                        // Called once for every subdirectory that is listed, with its full name.
                        BackupDirectoryPermission.SetPermission(LongPathDirectory.GetFullName(S));
                        parentNode.Nodes.Add(myTempThreeStateTreeNode);
                    }
                    foreach (string S in LongPathDirectory.GetFiles(d, "*", SearchOption.TopDirectoryOnly)) {
                        if ((LongPathFile.GetAttributes(S) & FileAttributes.System) == FileAttributes.System && !Settings.current.displaySystemFiles)
                            continue;
                        ThreeStateTreeNode myTempThreeStateTreeNode = new ThreeStateTreeNode();
                        myTempThreeStateTreeNode.Text = LongPathFile.GetName(S);
                        myTempThreeStateTreeNode.Name = LongPathFile.GetName(S);
                        myTempThreeStateTreeNode.Checked = !(parentNode.State == CheckBoxState.Unchecked);
                        myTempThreeStateTreeNode.ImageIndex = 4;
                        myTempThreeStateTreeNode.SelectedImageIndex = 4;
                        myTempThreeStateTreeNode.State = parentNode.State;
                        parentNode.Nodes.Add(myTempThreeStateTreeNode);
                    }
                }
                else {
                    // A new Archive is built on every expansion from the backup folder, the
                    // compression flag and the password decrypted with Decrypt. Its listing
                    // follows the same directories-then-files order and state copying as the local
                    // branch.
                    parentNode.Nodes.Clear();
                    Archive archive = new Archive(Settings.current.DirToBackupTo, Settings.current.compressArchive, Decrypt(Settings.current.password));
                    foreach (string S in archive.GetDirectories(d, SearchOption.TopDirectoryOnly)) {
                        string name = LongPathDirectory.GetName(S);
                        ThreeStateTreeNode myTempThreeStateTreeNode = new ThreeStateTreeNode();
                        myTempThreeStateTreeNode.Text = name;
                        myTempThreeStateTreeNode.Name = name;
                        myTempThreeStateTreeNode.Checked = !(parentNode.State == CheckBoxState.Unchecked);
                        myTempThreeStateTreeNode.Nodes.Add("");
                        myTempThreeStateTreeNode.ImageIndex = 3;
                        myTempThreeStateTreeNode.SelectedImageIndex = 3;
                        myTempThreeStateTreeNode.State = parentNode.State;

                        parentNode.Nodes.Add(myTempThreeStateTreeNode);
                    }
                    foreach (string S in archive.GetFiles(d, SearchOption.TopDirectoryOnly)) {
                        string name = LongPathFile.GetName(S);
                        ThreeStateTreeNode myTempThreeStateTreeNode = new ThreeStateTreeNode();
                        myTempThreeStateTreeNode.Text = name;
                        myTempThreeStateTreeNode.Name = name;
                        myTempThreeStateTreeNode.Checked = !(parentNode.State == CheckBoxState.Unchecked);
                        myTempThreeStateTreeNode.ImageIndex = 4;
                        myTempThreeStateTreeNode.SelectedImageIndex = 4;
                        myTempThreeStateTreeNode.State = parentNode.State;
                        parentNode.Nodes.Add(myTempThreeStateTreeNode);
                    }
                }
            }
        }

        /// <summary>
        /// Resets each root by setting it to Checked and then toggling it, so every root starts
        /// from the same state before the items are applied. A root that is not a
        /// ThreeStateTreeNode gives a null cast and an exception.
        /// </summary>
        public static void CheckmarkItemsToBackupInTreeView(ThreeStateTreeView treeView, List<string> itemsToCheck) {
            TreeNodeCollection tNC = treeView.Nodes;
            foreach (TreeNode TN in tNC) {
                ThreeStateTreeNode TSTN = TN as ThreeStateTreeNode;
                TSTN.State = CheckBoxState.Checked;
                TSTN.Toggle();
            }

            // The original items are kept and each one's special-path form is added unless already
            // present. For example, a full documents path also yields "Documents\..." so it can
            // match the documents root by its Text.
            List<string> converted = new List<string>(itemsToCheck);

            foreach (string s in itemsToCheck) {
                string s2 = FileUtils.convertSpecialPaths(s);
                if (!converted.Contains(s2))
                    converted.Add(s2);
            }

            foreach (string s in converted) {
                FileUtils.ToggleTreeNodeInEntireTreeUsingText(treeView, s, CheckBoxState.Checked, true);
            }
        }

        /// <summary>
        /// Walks the tree one path segment at a time by Text, e.g. "C:\Data\a.txt" gives "C:",
        /// "Data" and "a.txt". Intermediate nodes that still hold only the placeholder are expanded
        /// first. A segment with no match ends the walk silently. Network paths are first rewritten
        /// into tree-text form.
        /// </summary>
        public static void ToggleTreeNodeInEntireTreeUsingText(ThreeStateTreeView treeView, string S, CheckBoxState clickedNodeState, bool localFilesTreeView) {
            S = ConvertNetworkItemToTreeview(S);

            string[] parsedS = S.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            TreeNodeCollection TNC = treeView.Nodes;
            for (int i = 0; i < parsedS.Length; i++) {
                TreeNode TN = FileUtils.FindTreeNodeUsingText(TNC, parsedS[i]);
                if (TN == null)
                    return; //If no matching path exists in the tree
                ThreeStateTreeNode TSTN = TN as ThreeStateTreeNode;
                if (i == parsedS.Length - 1) {
                    // Indeterminate is never applied as a target. For a different state, the
                    // node's children are loaded before Toggle so the new state reaches real
                    // children rather than the placeholder.
                    if (clickedNodeState == CheckBoxState.Indeterminate)
                        return;
                    if (TSTN.State != clickedNodeState) {
                        FileUtils.EnumerateDirectory(TSTN, treeView, localFilesTreeView);
                        TSTN.Toggle();
                    }
                    continue;
                }
                else if (TSTN.Nodes.Count == 1 && TSTN.Nodes[0].Text == "")
                    FileUtils.EnumerateDirectory(TSTN, treeView, localFilesTreeView);

                TNC = TSTN.Nodes;
            }
        }

        /// <summary>
        /// Matches by Text, ignoring case through ToUpper, and returns the first match or null. The
        /// USB root, whose Text carries an extra label, is compared as the USB drive path without a
        /// trailing backslash, e.g. "E:".
        /// </summary>
        public static TreeNode FindTreeNodeUsingText(TreeNodeCollection TNC, string nameOfNodeToFind) {
            Console.Write(Properties.Resources.FindTreeNodeUsingText + nameOfNodeToFind);
            foreach (TreeNode TN in TNC) {
                string thisNodeName = TN.Text;
                if (TN.Text.Contains(Settings._SELECT_WHOLE_LOCAL_USB_DRIVE_STRING))
                    thisNodeName = FileUtils.StripLastSlash(Settings.current.currentUSBDrivePath);

                if (thisNodeName.ToUpper() == nameOfNodeToFind.ToUpper()) {
                    Console.WriteLine(Properties.Resources.FoundIt);
                    return TN;
                }
            }

            return null;
        }

        /// <summary>
        /// Splits on double backslashes. "\\WG\\PC\share" gives "WG". "\\PC\share" is only one
        /// piece and gives "". A path without a double backslash also gives "".
        /// </summary>
        public static string GetWorkgroup(string S) {
            string returnString = "";

            if (S.Contains("\\\\")) {
                string[] parsedS = S.Split(new string[] { "\\\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (parsedS.Length > 1)
                    returnString = parsedS[0];
            }

            return returnString;
        }

        //Check if the returned string has something. Basically a SanityCheck
        public static bool ConvertArchiveItemToNetworkFileSystem(string S) {
            // Returns false only when the string has a double backslash and splits into fewer than
            // two pieces. For example, "\\PC\share" gives false, while "\\WG\\PC\share" and "C:\x"
            // give true.
            bool returnBool = true;
            if (S.Contains("\\\\")) {
                string[] parsedS = S.Split(new string[] { "\\\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (parsedS.Length < 2)
                    returnBool = false;
            }
            return returnBool;
        }

        public static string ConvertNetworkItemToFileSystem(string S) {
            // Keeps only the second piece. "\\WG\\PC\share" becomes "\\PC\share". Any further
            // double-backslash pieces are dropped. A path with one or no piece is returned
            // unchanged.
            string returnString = S;
            if (S.Contains("\\\\")) {
                string[] parsedS = S.Split(new string[] { "\\\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (parsedS.Length > 1) {
                    returnString = "\\\\" + parsedS[1];
                    Console.WriteLine(String.Format(Properties.Resources.CutDownNetworkTreePathTo, returnString));
                }
            }

            return returnString;
        }

        public static string ConvertNetworkItemToBackupArchive(string S) {
            // Joins the first two pieces with a single backslash: "\\WG\\PC\share" becomes
            // "WG\PC\share", with no leading backslashes.
            string returnString = S;
            if (S.Contains("\\\\")) {
                string[] parsedS = S.Split(new string[] { "\\\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (parsedS.Length > 1) {
                    returnString = parsedS[0] + "\\" + parsedS[1];
                }
            }

            return returnString;
        }

        //Convert from Archived or Network paths to a Treeview usable path
        public static string ConvertNetworkItemToTreeview(string S) { //Used when you cannot parse out the Workgroup
            // Two pieces give "My Network Places\Entire Network\Microsoft Windows
            // Network\WG\PC\share". Any other count keeps only the first piece, so "\\PC\share" is
            // placed at the domain level as "...\PC\share". The caller then splits this on single
            // backslashes to walk the network nodes by Text.
            string returnString = S;
            if (S.Contains("\\\\")) {
                string[] parsedS = S.Split(new string[] { "\\\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (parsedS.Length == 2) {
                    returnString = "My Network Places\\Entire Network\\Microsoft Windows Network\\" + parsedS[0] + "\\" + parsedS[1];
                }
                else {
                    returnString = "My Network Places\\Entire Network\\Microsoft Windows Network\\" + parsedS[0];
                }
                Console.WriteLine(String.Format(Properties.Resources.NetworkPathWereTryingToCheckmark, S));
            }
            return returnString;
        }

        /// <summary>
        /// Returns the first backslash-separated segment. Input with no segments, such as "" or
        /// "\\", makes parsedS empty, and indexing it throws.
        /// </summary>
        public static string GetWorkgroupFromTreeview(string S) {
            string[] parsedS = S.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            return parsedS[0];
        }

        /// <summary>
        /// Walks up from the node and prepends each non-empty Name. Nodes with empty Names, such as
        /// the fixed network levels, add nothing. For example, a desktop child "foo" gives
        /// "C:\Home\Desktop\foo".
        /// </summary>
        public static string FullPathUsingName(TreeNode T) {
            string s = "";

            for (TreeNode q = T; q != null; q = q.Parent)
                if (q.Name.Length > 0) {
                    if (s.Length > 0) {
                        s = q.Name + "\\" + s;
                    }
                    else {
                        s = q.Name;
                    }
                }

            Console.WriteLine(String.Format(Properties.Resources.MadePath,s));

            // A bare drive like "C:" becomes "C:\" so it names the drive root rather than the
            // drive's current directory.
            if (s.EndsWith(":"))
                s = s + "\\";
            return s;
        }

        //converts special paths like Desktop and 'My Documents'
        public static string convertSpecialPaths(string S) {
            // Converts in both directions, testing in this order: full documents path, full
            // desktop path, documents display name, desktop display name. For example,
            // "C:\Home\Documents\a" becomes "Documents\a", while "Documents\a" is rebuilt from the
            // real documents folder. Other paths are returned unchanged. Prefix tests are
            // case-sensitive.
            string toRet = S;

            Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (S.StartsWith(StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal)))) {
                string s = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                toRet = mMyDocumentText + S.Substring(s.Length);
            }
            else if (S.StartsWith(StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)))) {
                string s = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                toRet = desktopText + S.Substring(s.Length);
            }
            else if (S.StartsWith(mMyDocumentText)) {
                toRet = S.Substring(mMyDocumentText.Length); //My Documents\
                string s = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal)) + "\\";
                toRet = s + toRet;
            }
            else if (S.StartsWith(desktopText)) {
                toRet = S.Substring(desktopText.Length); //Desktop\
                string s = StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)) + "\\";
                toRet = s + toRet;
            }
            return toRet;
        }

        /// <summary>
        /// Removes at most one trailing backslash, e.g. "C:\" becomes "C:". An empty string throws,
        /// because S[S.Length - 1] is out of range.
        /// </summary>
        public static string StripLastSlash(string S) {
            if (S[S.Length - 1].ToString() == "\\")
                return S.Substring(0, S.Length - 1);

            return S;
        }

        /// <summary>
        /// Mirrors a check change between the special-folder roots and the drive tree. FullPath
        /// joins Texts, so the desktop child "Desktop\foo" converts to the real path and the
        /// matching drive-tree node gets the same state. The later branches handle the documents or
        /// desktop folder sitting under, or above, the clicked node. A drive node "C:" is contained
        /// in the documents path, so it updates the "My Documents" node. The first matching branch
        /// wins.
        /// </summary>
        public static void UpdateSpecialPaths(TreeNode T, ThreeStateTreeView treeView) {
            ThreeStateTreeNode TSTN = T as ThreeStateTreeNode;
            string S = T.FullPath;
            string SconvertedPath = FileUtils.convertSpecialPaths(S);

            if (S != SconvertedPath) {
                ToggleTreeNodeInEntireTreeUsingText(treeView, SconvertedPath, TSTN.State, true);
            }
            else if (StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).Contains(S)) {
                ToggleTreeNodeInEntireTreeUsingText(treeView, "My Documents", TSTN.State, true);
            }
            else if (S.Contains(StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal)))) {
                ToggleTreeNodeInEntireTreeUsingText(treeView, StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), TSTN.State, true);
            }
            else if (StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)).Contains(S)) {
                ToggleTreeNodeInEntireTreeUsingText(treeView, desktopText, TSTN.State, true);
            }
            else if (S.Contains(StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)))) {
                ToggleTreeNodeInEntireTreeUsingText(treeView, StripLastSlash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)), TSTN.State, true);
            }
        }

        /// <summary>
        /// True only for paths that contain a double backslash and have exactly 3 or 4 backslashes
        /// in all. "\\PC\share" (3) and "\\PC\share\dir" (4) give true, while "\\PC" (2) and
        /// "\\PC\share\a\b" (5) give false. Paths without a double backslash always give false.
        /// </summary>
        internal static bool InvalidNetworkPath(string localD) {
            //TRUE THIS IS A NETWORK PATH
            if (localD.Contains("\\\\")) {
                int count = 0;
                int start = 0;
                bool quit = false;
                while (!quit) {
                    int index = localD.IndexOf("\\", start);
                    if (index == -1)
                        quit = true;
                    else {
                        start = index + 1;
                        count++;
                    }
                }

                if (count == 3 || count == 4)
                    return true;
            }

            return false;
        }

        
        /// <summary>
        /// Empty input is returned unchanged. Otherwise the UTF-8 bytes are DES-encrypted with the
        /// provider's default CBC mode and PKCS7 padding, using the same eight ASCII bytes as key
        /// and IV. The result is uppercase hex, two characters per byte. Padding rounds up to
        /// 8-byte blocks, so a 5-byte input gives 16 hex characters and an 8-byte input gives 32.
        /// </summary>
        public static string Encrypt(string pToEncrypt) {
            if (pToEncrypt.Length < 1)
                return pToEncrypt;
            string sKey = "CHANGEME";
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //put the string into a byte array
            byte[] inputByteArray = Encoding.UTF8.GetBytes(pToEncrypt);
            //create the keyto use with the cypher
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
            //create a memory stream
            MemoryStream ms = new MemoryStream();
            //create the encryptor
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            //write the byte array into the crypto stream
            //(it will end up in the memory stream)
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Writes the final padded block. Without this call, the memory stream would miss the
            // last block.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray()) {
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }
        /// <summary>
        /// Reverses Encrypt and must use the same key and IV. Null gives "", and empty is returned
        /// as is. Hex is read two characters at a time, so an odd trailing character is ignored.
        /// Non-hex text throws FormatException, and data not produced by Encrypt with this key
        /// fails padding checks with a CryptographicException.
        /// </summary>
        public static string Decrypt(string pToDecrypt) {
          
            if (pToDecrypt == null)
                return "";
            if (pToDecrypt.Length < 1)
                return pToDecrypt;
            string sKey = "CHANGEME";
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            //put the string into a byte array
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < pToDecrypt.Length / 2; x++) {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            //create the keyto use with the cypher
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms,
              des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Each item is first converted from tree network form. An item counts as present if it
        /// exists as a directory or as a file. Missing items are logged and returned in their
        /// converted form, in input order, with duplicates kept.
        /// </summary>
        public static List<string> getItemsThatDoNotExistOnFilesystem(List<string> itemList) {
            List<string> toRet = new List<string>();

            string temp;
            foreach (string s in itemList) {

                temp = FileUtils.ConvertNetworkItemToFileSystem(s);
                bool found = false;
                if (LongPathDirectory.Exists(temp)) {
                    found = true;
                }
                if (LongPathFile.Exists(temp)) {
                    found = true;
                }
                if (!found) {
                    Settings.Log(String.Format(Properties.Resources.PathDidNotExist,temp), false);
                    toRet.Add(temp);
                }
            }

            return toRet;
        }

        public static void SetAutoplay(bool disableAutoplay) {
        }

        /// <summary>
        /// Sets the given attributes on every file at any depth, replacing each file's existing
        /// attribute set. Directories themselves are not changed, and a missing directory is a
        /// no-op.
        /// </summary>
        public static void SetDirectoryAllFileAttribute(string directory, FileAttributes attributes) {
            if (!LongPathDirectory.Exists(directory))
                return;
            IEnumerable<String> files = LongPathDirectory.GetFiles(directory, "*.*", SearchOption.AllDirectories);
            foreach (String file in files)
                LongPathFile.SetAttributes(file, attributes); 
        }

        /// <summary>
        /// Passes the check straight to LongPathFile.IsValidPath.
        /// </summary>
        public static bool IsValidPath(string path) {
            return LongPathFile.IsValidPath(path);
        }
    }

    /// <summary>
    /// A TreeView whose nodes move through checked, unchecked and indeterminate states via
    /// ThreeStateTreeNode.Toggle when the user checks them.
    /// </summary>
    public class ThreeStateTreeView : TreeView {
        private bool mUseThreeStateCheckBoxes = true;

        public ThreeStateTreeView() : base() { }

        [Editor("System.Boolean", typeof(bool))]
        [DefaultValue(true)]
        [TypeConverter(typeof(bool))]
        [Category("Three State TreeView")]
        [Description("Flag. If true, use three state checkboxes, otherwise, use the default behavior of the TreeView and associated TreeNodes.")]
        public bool UseThreeStateCheckBoxes {
            get {
                return mUseThreeStateCheckBoxes;
            }
            set {
                mUseThreeStateCheckBoxes = value;
            }
        }

        /// <summary>
        /// A user check on a node with CanCheck false is undone. Setting Checked in code raises
        /// AfterCheck again with TreeViewAction.Unknown, which skips this guard and the toggle.
        /// Because programmatic checks are never toggled here, code that sets Checked directly must
        /// call Toggle itself, as CheckmarkItemsToBackupInTreeView does.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e) {
            ThreeStateTreeNode TSTN = e.Node as ThreeStateTreeNode;
            if (e.Action != TreeViewAction.Unknown) {
                if (!TSTN.CanCheck) {
                    if (TSTN.Checked) {
                        Console.WriteLine(Properties.Resources.PreventingTheCheck);
                        // Returns before base.OnAfterCheck, so handlers only see the follow-up
                        // Unknown event caused by unchecking.
                        e.Node.Checked = false;
                        return;
                    }
                }
            }
            base.OnAfterCheck(e);
            if (UseThreeStateCheckBoxes == true) {
                switch (e.Action) {
                    case TreeViewAction.Unknown: // Do nothing
                        break;
                    case TreeViewAction.ByKeyboard: // Toggle state
                        TSTN.Toggle();
                        break;
                    case TreeViewAction.ByMouse: // Toggle state
                        TSTN.Toggle();
                        break;
                    case TreeViewAction.Collapse: // Do nothing
                        break;
                    case TreeViewAction.Expand: // Do nothing
                        break;
                }
            }
        }
    }
}
