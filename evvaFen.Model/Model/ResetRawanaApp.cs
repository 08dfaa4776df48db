/*
 * Nullable carrier for one record keyed by INT_Id, with WbNo, an access code, an int BIT_Active, a
 * creation time, and the pAction and PMSG_OUT strings.
 */
using System;

namespace evvaFen.Model.Model
{
    public class ResetRawanaApp
    {        
             public int? INT_Id { get; set; }
             public string? VCH_WbNo { get; set; }
             public string? AccessCode { get; set; }
             public int? BIT_Active { get; set; }
             public DateTime? DTM_CreatedOn { get; set; }
             public string? pAction { get; set; }
             public string? PMSG_OUT { get; set; }
    }
}
