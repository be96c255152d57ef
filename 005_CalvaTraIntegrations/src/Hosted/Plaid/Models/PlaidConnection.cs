namespace CalvaTra.Integrations.Hosted.Plaid.Models
{
    /// <summary>
    /// A bank connection made through Plaid: the access token the accounts are read with and a label
    /// to show for it.
    /// </summary>
    public class PlaidConnection
    {
        public PlaidConnection(string token, string label)
        {
            Token = token;
            Label = label;
        }

        public string Token { get; set; }
        public string Label { get; set; }
    }
}
