/// <summary>Money.</summary>
public class Money {
    /// <summary>Zeny.</summary>
    public int Zeny;
    /// <summary>Gem.</summary>
    public int Gem;
    /// <summary>Karma.</summary>
    public int Karma;
    /// <summary>Pearl.</summary>
    public int Pearl;
    /// <summary>Ticket.</summary>
    public int Ticket;

    /// <summary>
    /// Copies the five currency balances from the server node, each read with AsInt from its
    /// i_-prefixed key, such as i_zeny for Zeny.
    /// </summary>
    public Money(SimpleJSON.JSONNode data) {
        Zeny = data["i_zeny"].AsInt;
        Gem = data["i_gem"].AsInt;
        Karma = data["i_karma"].AsInt;
        Pearl = data["i_pearl"].AsInt;
        Ticket = data["i_ticket"].AsInt;
    }
}
