/*
 * MSG_paser splits '|'-separated text one token per NextTocken call, keeping quoted pipes and
 * escaped quotes.
 */
using Xunit;

public class MsgPaserTests
{
    [Fact]
    public void ReadsPlainAndQuotedTokensThenEmptyAtTheEnd()
    {
        // The pipe inside quotes stays in the token. After the last token the parser returns an
        // empty string.
        var msg = new MSG_paser("LOGIN|\"a|b\"|c", 0);
        Assert.Equal("LOGIN", msg.NextTocken());
        Assert.Equal("a|b", msg.NextTocken());
        Assert.Equal("c", msg.NextTocken());
        Assert.Equal(string.Empty, msg.NextTocken());
    }

    [Fact]
    public void EscapedQuoteStaysInsideTheQuotedToken()
    {
        // The message text reads "say \"hi\""|x, so the backslashes are removed and the quotes
        // kept.
        var msg = new MSG_paser("\"say \\\"hi\\\"\"|x", 0);
        Assert.Equal("say \"hi\"", msg.NextTocken());
        Assert.Equal("x", msg.NextTocken());
    }
}
