/*
 * Runs xUnit tests over the shared game classes: attributes read back by reflection, the JSON
 * reader and builders, ServerTime arithmetic and the boot clock, response lists written to JSON
 * and read back, and a sign-in stub's session. CoreEngineTests drives components through the
 * static EngineLoop and resets that loop first. The Engine collection keeps its tests from running
 * in parallel over that shared state.
 */
using System;
using com.rentalia.common;
using com.rentalia.shared;
using OdinExtensions;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Part and the four int fields only carry the attributes read back in OdinAttributesReadBack;
    /// their values are never used.
    /// </summary>
    enum Part { A, B }
    [Expandable(true, true)] public int both;
    [Expandable] public int plain;
    [EnumCollection(typeof(Part))] public int parts;
    [DisplayInParent] public int shown;

    /// <summary>
    /// GetCustomAttribute gives null when the field lacks the attribute, so the NotNull check
    /// catches a missing one.
    /// </summary>
    static T Attr<T>(string field) where T : Attribute
    {
        return (T)Attribute.GetCustomAttribute(typeof(CoreTests).GetField(field), typeof(T));
    }

    [Fact]
    public void OdinAttributesReadBack()
    {
        ExpandableAttribute both = Attr<ExpandableAttribute>("both"), plain = Attr<ExpandableAttribute>("plain");
        // With two arguments, all three flags are expected to be true; with none, all three stay
        // false.
        Assert.True(both.Expanded && both.ShowToStringWhenFolded && both.HasDefinedExpanded);
        Assert.False(plain.Expanded || plain.ShowToStringWhenFolded || plain.HasDefinedExpanded);
        Assert.Equal(typeof(Part), Attr<EnumCollectionAttribute>("parts").EnumType);
        Assert.NotNull(Attr<DisplayInParentAttribute>("shown"));
    }

    [Fact]
    public void JsonReadsNestedAndBuildsText()
    {
        // 9000000000 is beyond int range, so it is read back with getLong.
        JsonObject o = JsonReader.createReader("{\"s\":\"x\",\"i\":7,\"l\":9000000000,\"b\":true,\"o\":{\"k\":\"v\"},\"a\":[1,{\"z\":\"y\"}]}").readObject();
        Assert.Equal("x", o.getString("s"));
        Assert.Equal(7, o.getInt("i"));
        Assert.Equal(9000000000L, o.getLong("l"));
        Assert.True(o.getBoolean("b"));
        Assert.Equal("v", o.getJsonObject("o").getString("k"));
        Assert.Equal("y", o.getJsonArray("a").getJsonObject(1).getString("z"));
        Assert.Equal(4, JsonReader.createReader("[3,4]").readArray().getInt(1));
        JsonArray rows = JsonReader.createReader("[[2,\"b\"],[1,\"c\"],[3,\"a\"]]").readArray();
        // sort(1) orders the rows by their second element, so "a", "b", "c" leads to the order 3,
        // 2, 1 in the expected text.
        rows.sort(1);
        Assert.Equal("[[3,\"a\"],[2,\"b\"],[1,\"c\"]]", rows.toString());

        JsonBuilderFactory f = new JsonBuilderFactory();
        JsonObjectBuilder inner = f.createObjectBuilder().add("k", "v");
        Assert.Equal("[1,\"s\",true,{\"k\":\"v\"}]", f.createArrayBuilder().add(1).add("s").add(true).add(inner).build().toString());
        // Adding a key that is already present is expected to throw rather than replace the value.
        Assert.Throws<ArgumentException>(() => inner.add("k", 2));
    }

    [Fact]
    public void ServerTimeArithmeticAndClock()
    {
        ServerTime t = new ServerTime(1000);
        // 1000, plus two seconds as 2000, plus 500 gives 3500, so the value counts thousandths of
        // a second.
        t.addSeconds(2);
        t.addTime(new ServerTime(500));
        Assert.Equal(3500, t.getLong());
        // The start lies above 32 bits, so the difference is taken on the full long; 2999
        // thousandths truncate to 2 seconds.
        Assert.Equal(2, new ServerTime(0x100000000).elapsedSeconds(new ServerTime(0x100000000 + 2999)));
        int[] halves = new int[2];
        // 0x1FFFFFFFF splits into a high word of 1 and a low word of 0xFFFFFFFF, which is -1 as a
        // signed int; read2ints joins the two back together.
        new ServerTime(0x1FFFFFFFF).write2ints(halves);
        Assert.Equal(new[] { 1, -1 }, halves);
        t.read2ints(halves);
        Assert.Equal(0x1FFFFFFFF, t.getLong());
        // Only the comparisons are tested: InvalidTime must compare equal to null and a live
        // ServerTime must not.
        Assert.True(ServerTime.InvalidTime() == null);
        Assert.True(t != null);

        long last = SystemTime.GetTimeSinceBoot();
        for (int i = 0; i < 1000; i++)
        {
            long now = SystemTime.GetTimeSinceBoot();
            Assert.True(now >= last);
            last = now;
        }
    }

    [Fact]
    public void ResponsesWriteInOrderAndReadBack()
    {
        ResponseBase responses = new ResponseBase();
        // Both calls append to one list, and toJson writes the entries in that order.
        responses.addError(5, "first");
        responses.addResponse(new ResponseError { errorId = 9 });
        JsonArray written = JsonReader.createReader(responses.toJson().build().toString()).readArray();
        Assert.Equal(2, written.size());
        Assert.Equal(ResponseID.RESPONSE_ERROR, written.getJsonObject(0).getInt("type"));
        ResponseError error = new ResponseError();
        error.fromJson(written.getJsonObject(0));
        Assert.Equal(5, error.errorId);
        Assert.Equal("first", error.message);
        // Reading the second entry into the same object must replace the earlier message with an
        // empty one, so fromJson is expected to keep no old values.
        error.fromJson(written.getJsonObject(1));
        Assert.Equal(9, error.errorId);
        Assert.Equal("", error.message);
    }

    [Fact]
    public void FacebookStubSession()
    {
        FacebookStub.login();
        Assert.True(FacebookStub.isSessionValid());
        FacebookStub.logout();
        Assert.False(FacebookStub.isSessionValid());
        FacebookStub.loginWithReadPermissions(new[] { "email" });
        Assert.True(FacebookStub.isSessionValid());
        // Logging out at the end leaves the static session invalid for the tests that follow.
        FacebookStub.logout();
    }
}

[Collection("Engine")]
public class CoreEngineTests
{
    [Fact]
    public void LWAManagerCallbacksByName()
    {
        EngineLoop.Reset();
        // The auth state and the events are static, so the data is cleared before the component is
        // added.
        LWAManager.clearAuthData();
        LWAManager.setRecievedAuthResponse(false);
        string raised = "";
        LWAManager.AuthSuccess += () => raised += "S";
        LWAManager.AuthFailed += () => raised += "F";
        LWAManager.AuthCancelled += () => raised += "C";
        LWAManager.AuthChange += () => raised += "H";
        LWAManager.LogoutSuccess += () => raised += "O";
        LWAManager.LogoutFailed += () => raised += "E";
        GameObject go = new GameObject("LWA");
        LWAManager lwa = go.AddComponent<LWAManager>();
        Assert.Same(lwa, LWAManager.Instance);

        Assert.True(LWAManager.waitingForAuthResponse());
        go.SendMessage("onSuccess", "");
        Assert.True(LWAManager.isAuthenticated() && !LWAManager.waitingForAuthResponse());
        go.SendMessage("setAuthToken", "token");
        Assert.True(LWAManager.hasAuthToken());
        go.SendMessage("setProfileData", "1,Ann");
        go.SendMessage("setProfileData", "2,Bob");
        go.SendMessage("onTokenAuthFailed", "");
        Assert.False(LWAManager.isAuthenticated() || LWAManager.hasAuthToken());
        go.SendMessage("onError", "");
        go.SendMessage("onCancel", "");
        go.SendMessage("onLogoutSuccess", "");
        go.SendMessage("onLogoutError", "");
        // The expected string holds S, then two AuthChange letters from the sign-in and token
        // messages, then F, C, O and E from the last four messages, in that order.
        Assert.Equal("SHHFCOE", raised);
    }

    [Fact]
    public void GlobeResetsEveryThirdFrameAndSleepsAndWakes()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("Globe");
        Animator animator = go.AddComponent<Animator>();
        // Globe is expected to restore this pose, which was set before it was added; a z of 0.6
        // and a w of 0.8 make a unit rotation.
        go.transform.localPosition = new Vector3(1, 0, 0);
        go.transform.localRotation = new Quaternion(0, 0, 0.6f, 0.8f);
        Globe globe = go.AddComponent<Globe>();
        animator.Play("Idle");
        go.transform.localPosition = new Vector3(5, 0, 0);
        go.transform.localRotation = new Quaternion(0, 0, 0, 1);
        EngineLoop.Step(0.1f);
        EngineLoop.Step(0.1f);
        // After two steps the moved x of 5 still stands; the third step brings back x 1 and z 0.6.
        Assert.Equal(5, go.transform.localPosition.x);
        EngineLoop.Step(0.1f);
        Assert.Equal(1, go.transform.localPosition.x);
        Assert.Equal(0.6f, go.transform.localRotation.z, 3);

        globe.Sleep();
        // Three steps of 0.1 are expected to show Sleep, with the position reset but the rotation
        // left at identity, so WakeUp(1) has not fired yet.
        globe.WakeUp(1);
        go.transform.localPosition = new Vector3(5, 0, 0);
        go.transform.localRotation = new Quaternion(0, 0, 0, 1);
        for (int i = 0; i < 3; i++) EngineLoop.Step(0.1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Sleep"));
        Assert.Equal(1, go.transform.localPosition.x);
        Assert.Equal(0, go.transform.localRotation.z, 3);
        // Eight more steps bring the total to 1.1 seconds, past the wait of 1, after which Wake Up
        // is expected.
        for (int i = 0; i < 8; i++) EngineLoop.Step(0.1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Wake Up"));
    }
}
