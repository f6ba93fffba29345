/*
 * Holds one settable flag that signals a timeout to report generation.
 */
namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public class TimeoutRepresentacionImpresa
    {
        public bool Timeout { get; set; }
            }
        }
