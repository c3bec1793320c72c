/*
 * Checks game rules that need no scene: ShareFunc.ConverNumber's digit formatting, and how the
 * MapData and EnemyData constructors read one XML record.
 */
using System.Xml;
using Xunit;

/// <summary>The game's own rules that need no scene.</summary>
public class RulesTests
{
	[Fact]
	public void ConverNumberPadsCapsAndGroupsDigits()
	{
		// Digits are zero-padded to the width, capped at all nines when too long, then grouped in
		// threes. For example, 1234 at width 9 becomes 000001234, then 000,001,234. Width 0 means
		// no padding and no cap.
		Assert.Equal("0", ShareFunc.ConverNumber(0, 0));
		Assert.Equal("123", ShareFunc.ConverNumber(123, 0));
		Assert.Equal("00,042", ShareFunc.ConverNumber(42, 5));
		Assert.Equal("999", ShareFunc.ConverNumber(12345, 3));
		Assert.Equal("1,234", ShareFunc.ConverNumber(1234, 0));
		Assert.Equal("123,456", ShareFunc.ConverNumber(123456, 0));
		Assert.Equal("1,234,567", ShareFunc.ConverNumber(1234567, 0));
		Assert.Equal("000,001,234", ShareFunc.ConverNumber(1234, 9));
	}

	/// <summary>
	/// Wraps the fragment in a data element so each tag becomes one child node for the constructors
	/// to walk.
	/// </summary>
	static XmlNodeList Record(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<data>" + xml + "</data>");
		return doc.DocumentElement.ChildNodes;
	}

	[Fact]
	public void MapDataReadsARecordAndIgnoresUnknownTags()
	{
		// The extra tag is unknown and is skipped without error.
		MapData map = new MapData(Record("<name>Road</name><info>i</info><max>120</max><lane>4</lane><interval>3</interval><enemy>2</enemy><life>1</life><obj>5</obj><null>6</null><extra>9</extra>"));
		Assert.Equal("Road", map.name);
		Assert.Equal(120, map.max);
		Assert.Equal(4, map.lane);
		Assert.Equal(3, map.interval);
		Assert.Equal(new[] { 2, 1, 5, 6 }, new[] { map.pop_enemy, map.pop_life, map.pop_obj, map.pop_null });
		// Numbers are parsed strictly, so a non-numeric max throws FormatException instead of
		// defaulting.
		Assert.Throws<System.FormatException>(() => new MapData(Record("<max>far</max>")));
	}

	[Fact]
	public void EnemyDataReadsARecordAndLeavesMissingTagsAtZero()
	{
		EnemyData enemy = new EnemyData(Record("<name>bat</name><type>2</type><image_index>3</image_index><atk>1</atk><create>4</create><create_time>900</create_time><point>15</point><stage>2</stage><pop>5</pop>"));
		Assert.Equal("bat", enemy.name);
		Assert.Equal(2, enemy.type);
		Assert.Equal(3, enemy.image_index);
		Assert.Equal(4, enemy.create);
		Assert.Equal(900, enemy.create_time);
		Assert.Equal(15, enemy.point);
		Assert.Equal(2, enemy.stage);
		Assert.Equal(5, enemy.pop);
		// The loop tags are absent from the record, so they keep the default of zero.
		Assert.Equal(0, enemy.loop_min);
		Assert.Equal(0, enemy.loop_max);
	}
}
