using System;
using System.Globalization;
using garlenex.Ini.Contracts;
using garlenex.Ini.Exceptions;
using garlenex.Ini.Models;
using Xunit;

namespace Libraries.Tests
{
    public class IniTests
    {
        [Fact]
        public void FromString_ReadsSectionsAndSplitsAtFirstEquals()
        {
            // Each line is split at its first '=' only, so the "a=b" in the query string stays
            // part of the value. Sections keep their order in the text, and a section with no
            // entries still counts.
            var ini = Ini.FromString<Ini>("[Main]\nName=demo\nUrl=http://x/?a=b\n[Empty]\n[Other]\nCount=3", "\n");

            Assert.Equal(new[] { "Main", "Empty", "Other" }, ini.SectionNames);
            Assert.Equal("demo", ini.GetString("Main", "Name"));
            Assert.Equal("http://x/?a=b", ini.GetString("Main", "Url"));
            Assert.Equal(3, ini.GetInt("Other", "Count"));
            // A repeated section header throws whether or not the first copy had entries.
            Assert.Throws<DuplicateSectionException>(() => Ini.FromString("[A]\n[A]\n[B]", "\n"));
            Assert.Throws<DuplicateSectionException>(() => Ini.FromString("[A]\nx=1\n[A]\ny=2\n", "\n"));
        }

        [Fact]
        public void Load_MergesSkipsCommentsAndOverwritesRepeatedKeys()
        {
            var ini = Ini.FromString("[A]\nx=1\nkeep=yes", "\n");

            // Load merges into the existing document, so "keep" survives. A key repeated in the
            // text ends with its last value, and lines starting with '#' or ';' are skipped rather
            // than stored as keys.
            ini.Load("[A]\n#c=1\n;d=2\nx=2\nx=3\n[B]\nz=4");

            Assert.Equal(3, ini.GetInt("A", "x"));
            Assert.Equal("yes", ini.GetString("A", "keep"));
            Assert.False(ini.HasEntry("A", "#c"));
            Assert.False(ini.HasEntry("A", ";d"));
            Assert.Equal(4, ini.GetInt("B", "z"));
        }

        [Fact]
        public void TypedSetters_ReadBackEqual_WhateverTheCurrentCulture()
        {
            // de-DE writes decimals with a comma. The setters and getters must use one fixed
            // format, or "12.345" would not read back. The culture is restored in finally so later
            // tests on this thread see the original.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Milliseconds and the Utc kind are both checked, so the stored date text must
                // keep sub-second precision and the kind.
                var date = new DateTime(2026, 12, 14, 10, 30, 15, 123, DateTimeKind.Utc);
                var ini = Ini.New
                    .SetString("S", "string", "a=b")
                    .SetBoolean("S", "bool", true)
                    .SetByte("S", "byte", 200)
                    .SetShort("S", "short", -3)
                    .SetInt("S", "int", int.MinValue)
                    .SetLong("S", "long", long.MaxValue)
                    .SetFloat("S", "float", 0.1f)
                    .SetDouble("S", "double", 0.1 + 0.2)
                    .SetDecimal("S", "decimal", 12.345m)
                    .SetDateTime("S", "date", date)
                    .SetNullableString("S", "nstring", "n")
                    .SetNullableBoolean("S", "nbool", false)
                    .SetNullableByte("S", "nbyte", 1)
                    .SetNullableShort("S", "nshort", 2)
                    .SetNullableInt("S", "nint", 3)
                    .SetNullableLong("S", "nlong", 4)
                    .SetNullableFloat("S", "nfloat", 1.5f)
                    .SetNullableDouble("S", "ndouble", -2.5)
                    .SetNullableDecimal("S", "ndecimal", 0.5m)
                    .SetNullableDateTime("S", "ndate", date);

                Assert.Equal("a=b", ini.GetString("S", "string"));
                Assert.True(ini.GetBoolean("S", "bool"));
                Assert.Equal(200, ini.GetByte("S", "byte"));
                Assert.Equal(-3, ini.GetShort("S", "short"));
                Assert.Equal(int.MinValue, ini.GetInt("S", "int"));
                Assert.Equal(long.MaxValue, ini.GetLong("S", "long"));
                Assert.Equal(0.1f, ini.GetFloat("S", "float"));
                Assert.Equal(0.1 + 0.2, ini.GetDouble("S", "double"));
                Assert.Equal(12.345m, ini.GetDecimal("S", "decimal"));
                // The stored text itself uses '.', even under de-DE.
                Assert.Equal("12.345", ini["S"]["decimal"].Value);
                var readDate = ini.GetDateTime("S", "date");
                Assert.Equal(date, readDate);
                Assert.Equal(DateTimeKind.Utc, readDate.Kind);

                var section = ini["S"];
                Assert.Equal("n", section.GetNullableString("nstring"));
                Assert.False(section.GetNullableBoolean("nbool"));
                Assert.Equal((byte)1, section.GetNullableByte("nbyte"));
                Assert.Equal((short)2, section.GetNullableShort("nshort"));
                Assert.Equal(3, section.GetNullableInt("nint"));
                Assert.Equal(4L, section.GetNullableLong("nlong"));
                Assert.Equal(1.5f, section.GetNullableFloat("nfloat"));
                Assert.Equal(-2.5, section.GetNullableDouble("ndouble"));
                Assert.Equal(0.5m, section.GetNullableDecimal("ndecimal"));
                Assert.Equal(date, section.GetNullableDateTime("ndate"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TypedGetters_GiveTheDefault_ForMissingUnparsableAndEmptyValues()
        {
            // A null nullable value still creates the entry with an empty value. GetString then
            // reads "" rather than falling back to a default.
            var ini = Ini.New
                .SetString("S", "text", "abc")
                .SetNullableInt("S", "empty", null)
                .SetNullableString("S", "nstring", null);

            // A missing section or key gives the supplied default, or the type's default such as
            // DateTime.MinValue. It never throws.
            Assert.Equal(7, ini.GetInt("Missing", "k", 7));
            Assert.Equal(DateTime.MinValue, ini.GetDateTime("Missing", "k"));
            Assert.Null(ini.GetNullableInt("Missing", "k"));
            Assert.Equal("d", ini.GetString("S", "missing", "d"));
            Assert.Equal(DateTime.MinValue, ini.GetDateTime("S", "missing"));
            // Unparsable text such as "abc" is treated like a missing value.
            Assert.Equal(5, ini.GetInt("S", "text", 5));
            Assert.True(ini.GetBoolean("S", "text", true));
            Assert.Equal(1.5, ini.GetDouble("S", "text", 1.5));
            Assert.Null(ini.GetNullableDateTime("S", "text"));
            Assert.Equal("", ini.GetString("S", "empty"));
            // An empty value is unparsable for a typed getter, so it gives the default 9, or null
            // without one.
            Assert.Equal(9, ini.GetNullableInt("S", "empty", 9));
            Assert.Null(ini.GetNullableDecimal("S", "empty"));
            Assert.Null(ini.GetNullableString("S", "nstring"));
        }

        [Fact]
        public void Sections_AddGetRemove_AndTheirExceptions()
        {
            var ini = new Ini();

            // AddSection returns the Ini for chaining. The callback fills the newly added section.
            ini.AddSection("A").AddSection("B", s => s.AddEntry("k", "v"));
            var duplicate = Assert.Throws<DuplicateSectionException>(() => ini.AddSection("A"));
            Assert.Equal("A", duplicate.Name);
            // Adding a Section object whose name exists throws as well. A null callback is
            // allowed.
            Assert.Throws<DuplicateSectionException>(() => ini.AddSection(new Section("B"), null));
            Assert.False(ini.TryAddSection("A"));
            Assert.True(ini.TryAddSection(new Section("C")));
            Assert.Equal("v", ini["B"]["k"].Value);
            Assert.True(ini.HasSection("C"));
            Assert.True(ini.HasEntry("B", "k"));
            Assert.False(ini.HasEntry("Missing", "k"));

            Assert.Same(ini["B"], ini.GetSection("B"));
            Assert.True(ini.TryGetSection("A", out var a));
            Assert.Equal("A", a.Name);
            Assert.False(ini.TryGetSection("Missing", out var missing));
            Assert.Null(missing);
            // The indexer and GetSection throw with the name, while TryGetSection hands back null.
            Assert.Equal("Missing", Assert.Throws<SectionNotFoundException>(() => ini["Missing"]).Name);
            Assert.Throws<SectionNotFoundException>(() => ini.GetSection("Missing"));

            ini.RemoveSection("A");
            Assert.False(ini.HasSection("A"));
            Assert.Throws<SectionNotFoundException>(() => ini.RemoveSection("A"));
            Assert.True(ini.TryRemoveSection("C"));
            Assert.False(ini.TryRemoveSection("C"));
            Assert.Equal(new[] { "B" }, ini.SectionNames);

            // The clone owns its own section list: adding and removing sections there leaves the
            // original unchanged.
            var clone = (Ini)ini.Clone();
            clone.AddSection("D").RemoveSection("B");
            Assert.Equal(new[] { "B" }, ini.SectionNames);
        }

        [Fact]
        public void Entries_AddGetRemove_AndTheirExceptions()
        {
            ISection section = new Section("S");

            // AddEntry without a value stores "" (checked below).
            section.AddEntry("a", "1").AddEntry("b");
            Assert.Equal("a", Assert.Throws<DuplicateEntryException>(() => section.AddEntry("a")).Key);
            Assert.False(section.TryAddEntry("a", "2"));
            Assert.True(section.TryAddEntry("c", "3"));
            Assert.Equal("1", section["a"].Value);
            Assert.Equal("", section.GetEntry("b").Value);
            Assert.True(section.TryGetEntry("c", out var c));
            Assert.Equal("3", c.Value);
            Assert.False(section.TryGetEntry("x", out _));
            Assert.Equal("x", Assert.Throws<EntryNotFoundException>(() => section["x"]).Key);
            Assert.Throws<EntryNotFoundException>(() => section.GetEntry("x"));

            section.RemoveEntry("a");
            Assert.False(section.HasEntry("a"));
            Assert.Throws<EntryNotFoundException>(() => section.RemoveEntry("a"));
            Assert.True(section.TryRemoveEntry("b"));
            Assert.False(section.TryRemoveEntry("b"));
            // SetString adds a key that is missing. Keys keep insertion order across removals.
            section.SetString("d", "4");
            Assert.Equal(new[] { "c", "d" }, section.Keys);
        }

        [Fact]
        public void ToString_WritesSectionsWithTheLineTerminator()
        {
            var ini = Ini.New.WithLineTerminator("\r\n")
                .SetString("A", "k", "v")
                .SetString("A", "k2", "v2")
                .SetString("B", "x", "y");

            // The terminator goes only between lines, with none at the end. An empty document
            // prints "".
            Assert.Equal("[A]\r\nk=v\r\nk2=v2\r\n[B]\r\nx=y", ini.ToString());
            Assert.Equal("", new Ini().ToString());
        }

        [Fact]
        public void ToString_EncodesWithTheEntryThenSectionThenDocumentEncryptor()
        {
            // The entry's own encryptor wins over the section's, and the section's over the
            // document's. Encoding applies only to ToString output; GetString still returns the
            // plain value.
            var ini = new Ini("\n") { Encryptor = new TagEncryptor("doc") };
            ini.SetString("A", "plain", "1").SetString("A", "own", "2").SetString("B", "both", "3");
            ini["A"]["own"].Encryptor = new TagEncryptor("entry");
            ini["B"].Encryptor = new TagEncryptor("section");

            Assert.Equal("[A]\nplain=doc(1)\nown=entry(2)\n[B]\nboth=section(3)", ini.ToString());
            Assert.Equal("2", ini.GetString("A", "own"));
        }
    }
}
