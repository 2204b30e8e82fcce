/*
 * Checks IniFile's saving, loading and section rules. Values set and saved to a stream must load
 * back through Parse with section and key lookups that ignore case. Lines without a value, and
 * keys that start with a semicolon, must add nothing. Subsections named with backslashes must be
 * listed and removed with their parent.
 */
using System.IO;
using System.Text;
using Xunit;

public class IniFileTests
{
    /// <summary>
    /// Gives Load the text as UTF-8 bytes, the same encoding the round-trip test uses when it turns
    /// the saved bytes back into text.
    /// </summary>
    static IniFile Parse(string text)
    {
        var ini = new IniFile();
        ini.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        return ini;
    }

    [Fact]
    public void SavedFileLoadsBackWithLookupsIgnoringCase()
    {
        var ini = new IniFile();
        ini.Set("Users", "User_1", "Ann");
        ini.Set("Users", "User_2", "Bob");
        ini.Set("Game", "Level", "3");
        var stream = new MemoryStream();
        ini.Save(stream);

        IniFile loaded = Parse(Encoding.UTF8.GetString(stream.ToArray()));

        Assert.Equal("Ann", loaded.Get("users", "USER_1"));
        Assert.Equal("Bob", loaded.Get("Users", "User_2"));
        Assert.Equal(3, loaded.GetInt("GAME", "level"));
        Assert.True(loaded.Exists("uSeRs", "user_2"));
        Assert.False(loaded.Exists("Users", "User_3"));
    }

    [Fact]
    public void LinesWithoutValuesAndCommentsAreSkipped()
    {
        IniFile ini = Parse("[S]\nnoequals\nempty=\n;comment=1\nkey=value\n");

        Assert.Equal(new[] { "key" }, ini.GetKeys("S"));
        Assert.Null(ini.Get("S", "empty"));
        Assert.Null(ini.Get("S", ";comment"));
    }

    [Fact]
    public void SubsectionsAreDirectChildrenAndGoWithTheirSection()
    {
        // abcd shares the prefix abc but not the backslash, so it is neither listed as a child nor
        // removed. abc\4\5 is a grandchild: it is left out of the list but removed along with abc.
        IniFile ini = Parse("[abc]\na=1\n[abc\\3]\na=1\n[abc\\4]\na=1\n[abc\\4\\5]\na=1\n[abcd]\na=1\n");

        Assert.Equal(new[] { "abc\\3", "abc\\4" }, ini.GetSubSections("abc"));

        ini.Remove("abc");

        Assert.Empty(ini.GetKeys("abc\\4\\5"));
        Assert.Empty(ini.GetKeys("abc\\3"));
        Assert.Equal("1", ini.Get("abcd", "a"));
    }
}
