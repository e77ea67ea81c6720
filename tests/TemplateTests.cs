/*
 * Checks template lookups: Tem returns null for an unknown key, and Lis matches whole key
 * segments, so "100" matches no map key and "1010" no jigsaw key.
 */
using Xunit;

public class TemplateTests
{
    [Fact]
    public void TemWithAMissingKeyGivesNull()
    {
        Assert.Null(MapTemplate.Tem("-1"));
        Assert.Null(JigaswTemplate.Tem("101", "001"));
        // JigaswModelueTemplate.Tem takes the key as an int.
        Assert.Equal("Jigasw_1_1", JigaswModelueTemplate.Tem(111001).MapConfigName);
    }

    [Fact]
    public void LisMatchesWholeKeySegmentsOnly()
    {
        Assert.Empty(MapTemplate.Lis("100"));
        Assert.Empty(JigaswTemplate.Lis("1010"));
        // "111001" is a whole key, so exactly one piece template matches.
        Assert.Single(JigaswModelueTemplate.Lis("111001"));
        Assert.Equal(3, MessageTemplate.Lis("notify").Count);
        Assert.Equal(3, ClassifyTemplate.Lis().Count);
    }
}
