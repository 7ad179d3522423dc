/*
 * Model for a payment's BIN, filled from JSON or XML custom data.
 */
namespace Plugin.SailPlay.App.Models
{
    public class PaymentBinData
    {
        public string Bin { get; set; }
    }
}
