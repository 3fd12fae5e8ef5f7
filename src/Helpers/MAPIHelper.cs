/*
 * Sends a mail through the system's Simple MAPI client (MAPISendMail in MAPI32.DLL), showing the
 * client's dialog so the user can review the message before it goes out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// The recipient and attachment lists are never cleared. Each SendMailPopup marshals fresh
    /// unmanaged copies of them and frees those copies, so one instance can show the same message
    /// more than once.
    /// </summary>
    public class MAPIHelper
    {
        /// <summary>
        /// MAPI_LOGON_UI lets MAPI prompt for a logon when no session exists. MAPI_DIALOG shows the
        /// compose window instead of sending silently.
        /// </summary>
        const int MAPI_LOGON_UI = 0x00000001;
        const int MAPI_DIALOG = 0x00000008;
        const int MAPI_TO = 1;

        readonly List<MapiRecipDesc> m_recipients = new List<MapiRecipDesc>();
        readonly List<string> m_attachments = new List<string>();

        /// <summary>
        /// These are classes with sequential ANSI layout, so the marshaller passes a MapiMessage to
        /// native code as a pointer to a structure. Field order and types must stay exactly as
        /// Simple MAPI lays them out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }

        /// <summary>
        /// ToArray places these records back to back in one block, so Marshal.SizeOf of this layout
        /// sets the stride the native side reads with.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class MapiRecipDesc
        {
            public int Reserved;
            public int RecipClass;
            public string Name;
            public string Address;
            public int EIDSize;
            public IntPtr EntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        public void AddRecipientTo(string address)
        {
            // The "SMTP:" prefix gives MAPI the address type. The display name is the bare
            // address.
            m_recipients.Add(new MapiRecipDesc() { RecipClass = MAPI_TO, Name = address, Address = "SMTP:" + address });
        }

        public void AddAttachment(string path)
        {
            m_attachments.Add(path);
        }

        /// <summary>
        /// Shows the mail client's dialog with the message
        /// </summary>
        /// <returns>The MAPI result: 0 sent, 1 cancelled by the user, above that an error</returns>
        public int SendMailPopup(string subject, string body)
        {
            var message = new MapiMessage() { Subject = subject, NoteText = body };
            var files = new List<MapiFileDesc>();
            foreach (string path in m_attachments)
            {
                // Position -1 attaches the file without placing it in the body text. FileName is
                // left null, so the client takes the name from PathName.
                files.Add(new MapiFileDesc() { Position = -1, PathName = path });
            }
            message.Recips = ToArray(m_recipients);
            message.RecipCount = m_recipients.Count;
            message.Files = ToArray(files);
            message.FileCount = files.Count;
            try
            {
                // Passing zero for the session and window means no existing session and no parent
                // window. The MAPI result is returned unchanged.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                // This runs in finally so the unmanaged copies are released even if the call
                // throws. The counts match the ones ToArray packed.
                Free<MapiRecipDesc>(message.Recips, m_recipients.Count);
                Free<MapiFileDesc>(message.Files, files.Count);
            }
        }

        /// <summary>
        /// Element i goes at array + i * size. For example, with 3 recipients of size s, the third
        /// starts at array + 2s. An empty list gives IntPtr.Zero, which MAPI reads as no array when
        /// its count is 0.
        /// </summary>
        static IntPtr ToArray<T>(List<T> items)
        {
            if (items.Count == 0)
            {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf(typeof(T));
            IntPtr array = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                // fDeleteOld is false because the block is newly allocated and holds nothing to
                // free. ToInt64 keeps the offset arithmetic correct on 32-bit and 64-bit
                // processes.
                Marshal.StructureToPtr(items[i], new IntPtr(array.ToInt64() + i * size), false);
            }
            return array;
        }

        /// <summary>
        /// DestroyStructure frees the strings that StructureToPtr allocated for each element before
        /// the block itself is freed. Skipping it would leak those strings.
        /// </summary>
        static void Free<T>(IntPtr array, int count)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
            {
                Marshal.DestroyStructure(new IntPtr(array.ToInt64() + i * size), typeof(T));
            }
            Marshal.FreeHGlobal(array);
        }
    }
}
