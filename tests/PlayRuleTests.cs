using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRIVONOR;
using UnityEngine;
using Xunit;

/// <summary>The rules the play rests on, through the game's classes in this process: chart, WAV, judgement, score, life, fever, grades, packing.</summary>
public class PlayRuleTests
{
	/// <summary>What NoteGame would hear, and what GameLoader would get.</summary>
	class Recorder : JudgementDelegate, NoteParserDelegate
	{
		public List<JUDGE_GRADE> grades = new List<JUDGE_GRADE>();
		public double score; public int combo; public float life, fever; public bool? over;
		public List<ModeInfo> modes; public Dictionary<int, string> sounds;
		public void OnJudgement(BaseNote note, JUDGE_GRADE judgeGrade, int judgeChangeIndex) { grades.Add(judgeGrade); }
		public void OnScore(double totalScore, int comboCount) { score = totalScore; combo = comboCount; }
		public void OnLife(float lifePoint, float maxLife) { life = lifePoint; }
		public void OnFever(float feverPoint, bool isReset) { fever = feverPoint; }
		public void OnEndGame(bool isGameOver) { over = isGameOver; }
		public void OnResultNoteParser(string result, List<ModeInfo> listMode, Dictionary<int, string> dicAudioName) { modes = listMode; sounds = dicAudioName; }
	}

	readonly Recorder heard = new Recorder();

	internal static readonly Type Packing = typeof(NoteParser).Assembly.GetType("ObroRel.ObroRelMusicPacking");

	void Parse(string jam) { new GameObject("parser").AddComponent<NoteParser>().ParseNote(jam, heard); }

	static BaseNote Note()
	{
		BaseNote note = new GameObject("note").AddComponent<BaseNote>();
		note.audioSource = note.gameObject.AddComponent<AudioSource>();
		note._noteInfo = new NoteInfo { type = NOTE_TYPE.NORMAL, tune = 1 };
		return note;
	}

	/// <summary>The shipped tables and 1004's 3-key EASY chart (level 1, 19 notes) as the album's choice leaves them.</summary>
	public PlayRuleTests()
	{
		Environment.SetEnvironmentVariable("GAME_HOME", GameProcess.NewHome());
		Singleton<GameDataManager>.I.LoadGameData();
		UserInfo.I.SettingMusicInfo();
		UserInfo.I.SetDifficultyType(DIFFICULTY_TYPE.EASY);
		UserInfo.I._musicinfoCurrPlay = UserInfo.I.GetMusicInfo(1004);
		UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID = 100431;
	}

	[Fact]
	public void ChartTextParsesIntoModesTracksNotesAndSounds()
	{
		Parse("# a comment\n\nSOUND 1 song.mp3\nSOUND 2 key a.wav\nMODE 4 1\nTRACK 3\n0 0 0\nTRACK 2\n0 1 0.25\r\n2\t2 0\n1 2 0.5\n3 2 0.75\nMODE 3 0\nTRACK 2\n");
		Assert.Equal(new Dictionary<int, string> { [1] = "song.mp3", [2] = "key a.wav" }, heard.sounds);
		Assert.Equal(new[] { (4, 1, 3), (4, 1, 2), (3, 0, 2) }, heard.modes.SelectMany(m => m.listTrack.Select(t => (m.keyCount, m.difficulty, t.type))));
		Assert.Equal(new[] { (NOTE_TYPE.NORMAL, 1f, 0.25f), (NOTE_TYPE.LONG_START, 2f, 0f), (NOTE_TYPE.LONG_MIDDLE, 2f, 0.5f), (NOTE_TYPE.LONG_END, 2f, 0.75f) },
			heard.modes[0].listTrack[1].listNote.Select(n => (n.type, n.tune, n.grid)));
	}

	[Fact]
	public void JudgementWindowsScoreLifeFeverAndTheEnd()
	{
		// 120 BPM: a tune is 2 s, so the 40/80/160/180 ms windows are 0.02/0.04/0.08/0.09 tunes, early or late.
		var judgement = new O2Judgement(3, 19, 2f, heard);
		Assert.Equal(100f, heard.life);
		foreach (float tune in new[] { -0.02f, 0.02f, 0.021f, -0.04f, 0.05f, 0.08f, 0.085f, -0.09f })
			Assert.True(judgement.ShortNoteJudgement(Note(), tune));
		Assert.Equal(new[] { JUDGE_GRADE.JAM, JUDGE_GRADE.JAM, JUDGE_GRADE.EXCELLENT, JUDGE_GRADE.EXCELLENT, JUDGE_GRADE.GREATE, JUDGE_GRADE.GREATE, JUDGE_GRADE.GOOD, JUDGE_GRADE.GOOD }, heard.grades);
		// Past the last window a key judges nothing; the note is missed once it has passed it.
		BaseNote late = Note();
		Assert.False(judgement.ShortNoteJudgement(late, 0.0905f) || judgement.KilledNoteJudgement(late, 0.09f));
		Assert.True(judgement.KilledNoteJudgement(late, 0.0905f));
		Assert.Equal(JUDGE_GRADE.MISS, heard.grades.Last());
		// Score: 300000 / 19 x judge weight (1, 0.9, 0.7, 0.5) (62 fever points: no fever score yet). A miss ends the combo,
		// empties the fever and costs 100/21 life; a GOOD then gains 0.5 x 100/19 life and 10 x 0.5 fever.
		Assert.Equal(8, heard.combo);
		Assert.True(Math.Abs(300000.0 / 19 * 6.2 - heard.score) < 1, heard.score.ToString());
		Assert.Equal(0f, heard.fever);
		Assert.Equal(100 - 100f / 21, heard.life, 3);
		judgement.ShortNoteJudgement(Note(), 0.085f);
		Assert.Equal((1, 5f), (heard.combo, heard.fever));
		Assert.Equal(100 - 100f / 21 + 0.5f * 100f / 19, heard.life, 3);
		// The end: the counts and the max combo go to the result.
		judgement.OnEnd(false);
		Assert.Equal(new[] { 2, 2, 2, 3, 1 }, UserInfo.I.my_Result_Info.judgement);
		Assert.Equal((8, (bool?)false), (UserInfo.I.my_Result_Info.maxCombo, heard.over));
	}

	[Fact]
	public void ComboBonusFeverTiersGradesAndTheLastFiveRecords()
	{
		// Every 50th combo adds 0.8 x combo.
		var o2score = new O2Score(100, heard);
		for (int i = 0; i < 50; i++) o2score.AddScore((int)JUDGE_GRADE.JAM);
		Assert.Equal(50 * 3000 + 40, heard.score, 3);
		// Fever climbs by its tier's weight (10, 8, 6, 4) x judge weight up to 400; from tier 1 each hit earns fever score.
		var o2fever = new O2Fever(19, o2score, heard);
		for (int i = 0; i < 10; i++) o2fever.AddFever((int)JUDGE_GRADE.JAM);
		Assert.Equal(100f, heard.fever);
		o2fever.AddFever((int)JUDGE_GRADE.GOOD);
		Assert.Equal(104f, heard.fever);
		for (int i = 0; i < 100; i++) o2fever.AddFever((int)JUDGE_GRADE.JAM);
		Assert.Equal(400f, heard.fever);
		// Grades: rank_ser weights of score_ser max_score (300000 at level 1).
		Assert.Equal(new[] { GAME_SCORE_GRADE.SSS, GAME_SCORE_GRADE.SS, GAME_SCORE_GRADE.E },
			new[] { 285000, 284999, 0 }.Select(s => (GAME_SCORE_GRADE)UserInfo.I.GetGradeByScore(s, 1)));
		// A chart keeps its last five scores.
		for (int i = 1; i <= 6; i++) UserInfo.I.SetRecord(100432, i * 1000);
		Assert.Equal(new[] { 2000, 3000, 4000, 5000, 6000 }, UserInfo.I.GetRecord(100432).scores);
	}

	[Fact]
	public void WavReadsChannelsRateAndSamplesPastOtherChunks()
	{
		var wav = new MemoryStream();
		var w = new BinaryWriter(wav);
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(0); w.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); w.Write(16);
		w.Write((short)1); w.Write((short)2); w.Write(22050); w.Write(22050 * 4); w.Write((short)4); w.Write((short)16);
		w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(3); w.Write(new byte[] { 1, 2, 3, 0 }); // odd size, padded
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(8); w.Write((short)0); w.Write((short)16384); w.Write((short)-32768); w.Write((short)32767);
		WAV read = new WAV(wav.ToArray());
		Assert.Equal((2, 2, 22050), (read.SampleCount, read.ChannelCount, read.Frequency));
		Assert.Equal(new[] { 0f, 0.5f, -1f, 32767 / 32768f }, read.Buffer);
	}

	[Fact]
	public void EveryLaneOfEachKeyCountRunsFromItsOwnStartToItsOwnEnd()
	{
		foreach (int keys in new[] { 3, 4, 5 })
		{
			O2NotePos2D lanes = new O2NotePos2D(keys, 1f);
			List<float> ends = new List<float>();
			for (int track = 0; track < keys; track++)
			{
				Vector3 start = lanes.GetNotePos(-1f, track), end = lanes.GetNotePos(0f, track);
				Assert.True(start.y - end.y > 500f, keys + " keys, lane " + track);	// from the top down to the line
				ends.Add(end.x);
			}
			Assert.Equal(ends.OrderBy(x => x), ends);
			Assert.Equal(keys, ends.Distinct().Count());
		}
	}

	[Fact]
	public void TheProfileJsonWritesNullsAndPointDecimalsAndReadsBack()
	{
		CultureInfo was = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		try
		{
			CustomInfo back = MomoJson.Deserialize<CustomInfo>(MomoJson.Stringify(new CustomInfo { account_id = null, diamond = 7 }));
			Assert.Equal(string.Empty, back.account_id);
			Assert.Equal(7, back.diamond);
			Assert.Equal("[1.5,2]", MomoJson.Stringify(new List<double> { 1.5, 2 }));
		}
		finally { CultureInfo.CurrentCulture = was; }
	}

	[Fact]
	public void PackingThenUnpackingGivesTheFilesBack()
	{
		string dir = GameProcess.NewHome();
		string jam = Path.Combine(dir, "song.jam"), wav = Path.Combine(dir, "key0.wav"), omp = Path.Combine(dir, "song.omp");
		File.WriteAllText(jam, "MODE 3 0\nTRACK 2\n0 1 0\n");
		File.WriteAllBytes(wav, Enumerable.Range(0, 256).Select(i => (byte)i).ToArray());
		object packer = Activator.CreateInstance(Packing, true);
		Assert.True((bool)Packing.GetMethod("PackingFile").Invoke(packer, new object[] { omp, new[] { jam, wav } }));
		byte[] packed = File.ReadAllBytes(omp);
		Assert.Equal(-1, packed.AsSpan().IndexOf(File.ReadAllBytes(jam))); // stored bit-rotated
		object[] a = { packed, null, null, null };
		Assert.True((bool)Packing.GetMethods().First(m => m.Name == "UnpackingFile" && m.GetParameters().Length == 4).Invoke(packer, a));
		Assert.Equal(new[] { "song.jam", "key0.wav" }, (List<string>)a[1]);	// names are cut at '\\' or '/'
		Assert.Equal(File.ReadAllBytes(jam), ((List<byte[]>)a[3])[0]);
		Assert.Equal(File.ReadAllBytes(wav), ((List<byte[]>)a[3])[1]);
		// The file form unpacks beside the pack.
		byte[] jamBytes = File.ReadAllBytes(jam);
		File.Delete(jam);
		Assert.True((bool)Packing.GetMethod("UnpackingFile", new[] { typeof(string) }).Invoke(packer, new object[] { omp }));
		Assert.Equal(jamBytes, File.ReadAllBytes(jam));
	}
}
