/*
 * Builds single components in hand-made trees with Node, loads them through Load and checks their
 * sprites, positions and Host.Show lines. Load resets the Host, sets Define.RATE to 480, loads the
 * root and steps one Host.Frame. Positions are divided by 480 when placed and multiplied by it in
 * the asserts. The last test instead starts a full Play and adds scores buttons into its Scores
 * panel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Components that only a scene places: each is built in a small scene and run as the engine would.</summary>
public class ComponentTests
{
	static GameObject Node(string name, Transform parent, params System.Type[] parts)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
		}
		foreach (System.Type t in parts) {
			// AddComponent is generic, so each listed Type is added through a generic method made
			// by reflection. Components are added in the order given.
			typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
		}
		return go;
	}

	static void Load(GameObject root)
	{
		Host.Reset();
		Define.RATE = 480f;
		Host.Load(root);
		// One Host.Frame follows the load, so the asserts see the state after the first step.
		Host.Frame();
	}

	[Fact]
	public void BgChipTilesItsGridAndHidesItAll()
	{
		GameObject go = Node("tiles", null, typeof(BgChip));
		BgChip bg = go.GetComponent<BgChip>();
		bg.chip = Node("chip", null, typeof(UISprite)).GetComponent<UISprite>();
		bg.bg_name = "bg_tile";
		bg.set_x_num = 3;
		bg.set_y_num = 2;
		bg.add_x = 100;
		bg.add_y = 50;
		bg.init_x = -100;
		bg.init_y = 200;
		Load(go);
		UISprite[] tiles = go.GetComponentsInChildren<UISprite>();
		Assert.Equal(6, tiles.Length);
		Assert.All(tiles, t => Assert.Equal("bg_tile", t.spriteName));
		// Tiles come out column by column. x steps by add_x from init_x (-100, 0, 100) and y steps
		// down by add_y from init_y (200, 150), with both rows of a column listed together.
		Assert.Equal(new[] { -100f, -100f, 0f, 0f, 100f, 100f }, tiles.Select(t => t.transform.position.x * 480f).Select(x => (float)System.Math.Round(x)));
		Assert.Equal(new[] { 200f, 150f, 200f, 150f, 200f, 150f }, tiles.Select(t => t.transform.position.y * 480f).Select(y => (float)System.Math.Round(y)));
		Assert.Equal(6, Host.Show("tiles").Count);
		bg.SetEnabled(false);
		Assert.Empty(Host.Show("tiles"));
	}

	[Fact]
	public void NumberShowsItsDigitsAndAllNinesAtTheMaximum()
	{
		GameObject go = Node("number", null, typeof(Number));
		for (int i = 0; i < Number.NUM_KETA; i++) {
			Node("digit_" + i, go.transform, typeof(UISprite));
		}
		Load(go);
		UISprite[] digits = go.GetComponentsInChildren<UISprite>();
		Assert.Equal(new[] { 5000f, 5000f }, digits.Take(2).Select(d => d.transform.position.x));
		Assert.Equal(new[] { -42f, -14f, 14f, 42f }, digits.Skip(2).Select(d => (float)System.Math.Round(d.transform.position.x * 460f)));
		Number number = go.GetComponent<Number>();
		number.SetNumber(123);
		// 123 fills the four shown digits as 0123 (nc0 to nc3), and 9999 shows as nc9 in every
		// place.
		Assert.Equal(new[] { "nc0", "nc1", "nc2", "nc3" }, digits.Skip(2).Select(d => d.spriteName));
		number.SetNumber(9999);
		Assert.Equal(new[] { "nc9", "nc9", "nc9", "nc9" }, digits.Skip(2).Select(d => d.spriteName));
	}

	static GameObject Row(string name, Transform parent)
	{
		GameObject row = Node(name, parent, typeof(RankData));
		Node("frame", row.transform, typeof(UISprite));
		Node("icon", row.transform, typeof(UISprite));
		Node("rank", row.transform, typeof(UILabel));
		Node("name", row.transform, typeof(UILabel));
		Node("score", row.transform, typeof(UILabel));
		return row;
	}

	[Fact]
	public void RankDataShowsTheRankSuffixIconNameAndPoints()
	{
		GameObject go = Row("row", null);
		Load(go);
		RankData row = go.GetComponent<RankData>();
		// Index 1 is the icon, because GetComponentsInChildren lists frame before icon, in the
		// order Row adds them, and the row itself has no UISprite.
		UISprite icon = go.transform.GetComponentsInChildren<UISprite>()[1];
		string[] suffixes = { "1st", "2nd", "3rd" };
		for (int rank = 1; rank <= 3; rank++) {
			row.SetEnabled(true);
			row.SetRank(rank);
			Assert.Contains("label rank: " + suffixes[rank - 1], Host.Show("row"));
			Assert.Contains("sprite icon (ranking" + suffixes[rank - 1] + ")", Host.Show("row"));
		}
		// Rank 4 takes the th suffix, and its icon is expected to be disabled.
		row.SetRank(4);
		Assert.Contains("label rank: 4th", Host.Show("row"));
		Assert.False(icon.enabled);
		row.SetData("Aki", 123456);
		Assert.Contains("label name: Aki", Host.Show("row"));
		// Points are formatted with thousands separators and a Pts suffix.
		Assert.Contains("label score: 123,456Pts", Host.Show("row"));
	}

	[Fact]
	public void RankingListScrollsItsRowsByDragWithin0To5346()
	{
		GameObject go = Node("list", null, typeof(RankingList), typeof(BoxCollider));
		Row("row_1", go.transform);
		// The second row starts 58 pixels below the first, and after scrolling it must still be 58
		// below.
		Row("row_2", go.transform).transform.position = new Vector3(0f, -58f / 480f, 0f);
		Load(go);
		RankingList list = go.GetComponent<RankingList>();
		Assert.True(list.SettingList());
		Transform[] rows = go.GetComponentsInChildren<RankData>().Select(r => r.transform).ToArray();

		// Dragging down 300 at the top leaves the rows at 0. Dragging up 300 moves them by exactly
		// that, and they then keep moving past it (above 300.5 after 0.1 s). They come to rest,
		// which two equal reads one second apart confirm.
		Host.Press("list", -300f, 6);
		Host.Run(2f);
		Assert.Equal(0f, rows[0].position.y);
		Host.Press("list", 300f, 6);
		Assert.Equal(300f, rows[0].position.y * 480f, 2);
		Host.Run(0.1f);
		Assert.True(rows[0].position.y * 480f > 300.5f);
		Host.Run(3f);
		float settled = rows[0].position.y;
		Host.Run(1f);
		Assert.Equal(settled, rows[0].position.y);
		Assert.Equal(-58f, (rows[1].position.y - settled) * 480f, 2);

		// A drag far past the end stops at 5346.
		Host.Press("list", 8000f, 6);
		Host.Run(3f);
		Assert.Equal(5346f, rows[0].position.y * 480f, 1);
		list.SetEnabled(false);
		// Once the list is disabled, Host.Press finds nothing to press.
		Assert.False(Host.Press("list"));
	}

	[Fact]
	public void ScoresButtonsLeaveForTheTitleOrTheScoresSceneAndHide()
	{
		Play play = new Play();
		Transform scores = Host.Find("Scores").transform;
		ApplicationMainManager app = play.Get<ApplicationMainManager>("UI Root");
		foreach (string name in new[] { "back", "btn_all", "btn_week", "btn_today" }) {
			// Build creates no scores buttons, so four are built into the Scores panel with the
			// same parts Button uses.
			GameObject go = Node(name, scores, typeof(UIScoresBtn), typeof(UIImageButton), typeof(BoxCollider), typeof(UISprite));
			go.GetComponent<UIScoresBtn>().app_main = app;
		}
		play.Do("wait 1");
		foreach (string tab in new[] { "btn_all", "btn_week", "btn_today" }) {
			Assert.Contains("[sound] menu_push", play.Do("press " + tab, "wait 1"));
			// Each tab plays menu_push and shows the Scores screen with its first slide and no
			// title. Back then returns to the title.
			Assert.Contains("sprite tutorial_1 (tutorial_1)", play.Show("Scores"));
			Assert.Empty(play.Show("Title"));
			play.Do("press back", "wait 1");
			Assert.Contains("sprite logo (logo)", play.Show("Title"));
		}
		// After IsBtnEnabled(false), the back sprite no longer shows and a press reaches no
		// component.
		play.Get<UIScoresBtn>("back").IsBtnEnabled(false);
		Assert.DoesNotContain("sprite back (back)", play.Show("Scores"));
		Assert.Contains("nothing takes the touch", play.Do("press back"));
	}
}
