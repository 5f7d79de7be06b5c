using System;

namespace WeldeVio.General
{
                class DocumentResult //error logging class for the UI
                {
                                public bool ErpStatusForSubmittedDocument { get; set; } //true or false
                                public string MessageReceivedFromERP { get; set; } //contextual error output string
                                public string AllocatedDocumentNumber { get; set; } //document number of the document in the ERP
                                public string TelrenixDocumentNumber { get; set; } //document number of the document in Telrenix Datastore
                                public string TelrenixDocumentType { get; set; } //document type of the document in Telrenix
                                public string ResponseErrorCode { get; set; } //http response http codes
                                public string ResponseErrorMessage { get; set; }

                                public string ErpUser { get; set; }
                                public string Customer { get; set; }
                                public string ErpType { get; set; }
                                public string ErrorNotificationVersion { get; set; }
                                /// <summary>
                                /// Stamped in local time when the object is constructed, using a
                                /// 12-hour clock with an AM/PM marker. An hour before ten has no
                                /// leading zero, as in 9:05:07 AM.
                                /// </summary>
                                public string ErpServerTimeStamp = DateTime.Now.ToString("yyyy-MM-dd h:mm:ss tt");
                }
}
