using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using Xunit;

/// <summary>The library pieces (issue 10): SimpleJSON's parse and JSONObject.</summary>
public class LibraryTests
{
    [Fact]
    public void SimpleJsonObjectReadsBackWhatWasParsed()
    {
        string text = "{\"name\":\"gun\",\"damage\":12.5,\"auto\":true,\"levels\":[1,2,[3,\"x\"]],\"owner\":{\"ok\":false}}";
        JSONObject json = JSON.Parse(text).AsObject;

        Assert.Equal("gun", json["name"].Value);
        Assert.Equal(12.5, json["damage"].AsDouble);
        Assert.True(json["auto"].AsBool);
        Assert.Equal(3, json["levels"][2][0].AsInt);
        Assert.Equal("x", json[3][2][1].Value);
        Assert.False(json["owner"]["ok"].AsBool);
        Assert.Equal(new[] { "name", "damage", "auto", "levels", "owner" }, json.Cast<KeyValuePair<string, JSONNode>>().Select(p => p.Key));
        Assert.Equal(text, json.ToString());
    }
}
