using SimpleJSON;
using Xunit;

/// <summary>SimpleJSON's object: its keys keep their order through changes and are written back.</summary>
public class LibraryTests
{
    [Fact]
    public void AJsonObjectChangesInPlaceRemovesByNodeAndWritesItsKeysInOrder()
    {
        JSONObject json = JSON.Parse("{\"a\":1,\"b\":\"x\",\"c\":[2]}").AsObject;
        json["b"] = null;
        json[0] = json["c"][0];

        Assert.Equal("[2]", json.Remove(json["c"]).ToString());
        Assert.Null(json.Remove("missing"));
        Assert.Null(json[5]);
        Assert.Equal("{\"a\":2,\"b\":null}", json.ToString());
    }
}
