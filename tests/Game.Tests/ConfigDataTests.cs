/*
 * Feeds cfg.sqr-style text straight to ConfigData.ParseConfig and checks the static lookups that
 * read the result: a row's cell by key and column, a table's size and the static text table. The
 * lookups are static calls, so they read whatever was parsed last. A later parse replaces
 * everything the earlier one left.
 */
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The config tables that every job reads: cfg.sqr parsing and what a missing table, row or column gives.
    /// </summary>
    [Collection("Engine")]
    public class ConfigDataTests
    {
        /// <summary>
        /// Each call creates a new GameObject and parses through its component, and the asserts
        /// read the tables through static calls without the object.
        /// </summary>
        private static void Parse(string text)
        {
            GameObject go = new GameObject("ConfigData");
            go.AddComponent<ConfigData>().ParseConfig(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void MissingTableRowOrColumnGivesNullAndEmptyCellGivesEmpty()
        {
            // The input has a byte order mark, a comment line, both CRLF and LF line ends and a
            // blank line between tables. The SHOT_TIMEOUT row has no Note cell, so that column
            // reads as an empty string, while an unknown column, row or table reads as null and an
            // unknown table's size as 0.
            Parse("\uFEFF# comment\r\n[InitValues_Common]\r\nKey\tValue\tNote\r\nSHOT_TIMEOUT\t5\r\n\r\n[StaticText_Client]\nId\tText\n13010\tServer under maintenance\n");

            Assert.Equal("5", ConfigData.GetValue("InitValues_Common", "SHOT_TIMEOUT", "Value"));
            Assert.Equal(string.Empty, ConfigData.GetValue("InitValues_Common", "SHOT_TIMEOUT", "Note"));
            Assert.Null(ConfigData.GetValue("InitValues_Common", "SHOT_TIMEOUT", "Missing"));
            Assert.Null(ConfigData.GetValue("InitValues_Common", "NO_ROW"));
            Assert.Null(ConfigData.GetValue("InitValues_Common", "NO_ROW", "Value"));
            Assert.Null(ConfigData.GetValue("No_Table"));
            Assert.Null(ConfigData.GetValue("No_Table", "1", "Value"));
            Assert.Equal(0, ConfigData.GetSize("No_Table"));
            Assert.Equal(1, ConfigData.GetSize("InitValues_Common"));
            Assert.Equal("Server under maintenance", ConfigData.GetStaticText("13010"));
            Assert.Null(ConfigData.GetStaticText("99999"));
        }

        [Fact]
        public void ParsingAgainReplacesTheTablesAndARepeatedKeyKeepsTheLaterRow()
        {
            Parse("[A_Common]\nId\tValue\n1\tfirst\n1\tsecond\n");
            Assert.Equal("second", ConfigData.GetValue("A_Common", "1", "Value"));
            Assert.True(ConfigData.GetValue("A_Common").HasRow("1"));

            // This parse holds only B_Common, so the asserts that follow find A_Common gone:
            // tables are replaced, not merged.
            Parse("[B_Common]\nId\tValue\n2\tx\n");
            Assert.Null(ConfigData.GetValue("A_Common"));
            Assert.Equal("x", ConfigData.GetValue("B_Common").GetValue("2", "Value"));
        }
    }
}
