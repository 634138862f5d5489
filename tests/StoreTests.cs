/*
 * Drives the bank buttons of a first-start session and checks the store's replies in the message
 * window and the currency saved afterwards.
 */
using PlatformServices;
using Xunit;

// The start menu's bank goes through Incoming.SDK.Native to the phone's store stand-in, which answers unpaid.
public class StoreTests
{
    [Fact]
    public void BankPurchaseAndRestoreComeBackUnpaid()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        Assert.Equal("$0.99", s.Text("Canvas/Bank/BankList/Content/301/textPrice"));
        s.Send("buy_bank=0");
        Assert.Contains("[Failed] Crystal Pack Payment declined", s.Text("Canvas/Window/Message"));
        // buy_bank=1 asks for a restore, and window_yes confirms it.
        s.Send("buy_bank=1", "window_yes");
        Assert.Equal("No purchase records found. Nothing has been restored", s.Text("Canvas/Window/Message"));
        // The syncing view is gone once the reply has arrived.
        Assert.Null(s.Text("Canvas/SyncingView"));
        Assert.Contains("Supergold:0", s.Save());
        Assert.DoesNotContain(s.Save(), l => l.StartsWith("Bank:"));
    }

    [Fact]
    public void PaidPurchaseGrantsTheBankItemsCurrency()
    {
        StartMenuSession s = StartMenuSession.FirstStart();
        // PlatformStore.paying is static, so it is reset in finally for the tests that run after
        // this one.
        PlatformStore.paying = true;
        try
        {
            s.Send("buy_bank=0");
        }
        finally
        {
            PlatformStore.paying = false;
        }
        Assert.Contains("[Purchase] Crystal Pack", s.Text("Canvas/Window/Message"));
        // The paid pack adds 60 crystals to a first start's 0.
        Assert.Contains("Supergold:60", s.Save());
    }
}
