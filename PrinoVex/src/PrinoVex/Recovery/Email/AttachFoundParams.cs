/*
 * Holds the values that travel with one attachment: the attachment object, an index, an event
 * flag, and fields for its parent mail, parent item ID, parent e-mail, file path and a second
 * attachment record. Both constructors start the parent fields and AttachmentRecord as null and
 * FilePath as empty.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.Email
 {
    public class AttachFoundParams
     {
        internal string        FilePath;
        internal GenericItemID ParentItemId;
        internal EmailItem ParentEmail;
        internal bool RaiseEvents;
        internal TORTEZA.SysMessagingItems.Mail ParentMail;
        internal int AttachIndex;
        internal TORTEZA.SysMessagingItems.Attachment AttachObject;
        internal TORTEZA.SysMessagingItems.Attachment AttachmentRecord;

         /// <summary>
         /// Defaults: events are raised, the index is 0 and there is no attachment object.
         /// </summary>
         internal AttachFoundParams()
         {
             this.RaiseEvents    = true;
             this.ParentMail     = null;
             this.AttachIndex    = 0;
             this.AttachObject   = null;
             this.AttachmentRecord = null;

             // FilePath starts as an empty string rather than null, so reading it right after
             // construction needs no null check.
             this.FilePath        = String.Empty;
             this.ParentItemId    = null;
             this.ParentEmail = null;

         }
         /// <summary>
         /// The caller sets the event flag, the attachment and the index. Every other field starts
         /// exactly as it does in the default constructor.
         /// </summary>
         internal AttachFoundParams(bool p_bRaiseEvents, TORTEZA.SysMessagingItems.Attachment p_objAttach, int p_iAttchIndexOrID)
         {
             this.RaiseEvents    = p_bRaiseEvents;
             this.AttachObject   = p_objAttach;
             this.AttachIndex    = p_iAttchIndexOrID;
             this.ParentMail     = null;
             this.AttachmentRecord = null;

             this.FilePath       = String.Empty;
             this.ParentItemId   = null;
             this.ParentEmail    = null;
         }
     }
}
