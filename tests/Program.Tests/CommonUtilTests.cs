/*
 * Checks that a ThreeDLibrary page turned into bytes with SerializeByte and read back with
 * DeSerializeByte keeps its status, its total and its one record's name and file name.
 */
using System.Collections.Generic;
using MS;
using Xunit;

public class CommonUtilTests
{
    [Fact]
    public void SerializeByteThenDeSerializeByteGivesTheLibraryPageBack()
    {
        var page = new ThreeDLibrary { status = "200", message = "ok", timestamp = "1700000000" };
        page.data.total = 1;
        page.data.records.Add(new ThreeDLibraryInfo { id = "7", name = "椅子", fileName = "chair.glb", fileSize = "1024" });

        byte[] bytes = page.SerializeByte();
        ThreeDLibrary back = bytes.DeSerializeByte<ThreeDLibrary>();

        Assert.Equal("200", back.status);
        Assert.Equal(1, back.data.total);
        // Assert.Single also fails if the round trip yields no record or more than one; the name
        // is non-ASCII text, so its match shows that text came back unchanged.
        Assert.Equal("椅子", Assert.Single(back.data.records).name);
        Assert.Equal("chair.glb", back.data.records[0].fileName);
    }
}
