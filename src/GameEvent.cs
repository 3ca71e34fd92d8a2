/*
 * Holds a timed event's schedule, entry cost, display text, allowed heroes and backgrounds, and
 * its prize table. The main constructor flattens a keyed prize dictionary into a private list of
 * prize records, and the index accessors read that list back one field at a time. The second
 * constructor copies a BGameEvent through the first and then adds its priority order.
 */
using System;
using System.Collections.Generic;

public class GameEvent {
	private const string			 _TYPE_PREFIX = "prizetype";
	private const string			_QUANTITY_PREFIX = "prizequantity";
	private const string			_RANGE_MIN_PREFIX = "prizerangemin";
	private const string			_RANGE_MAX_PREFIX = "prizerangemax";

	/// <summary>
	/// Record of one prize: its type, quantity and the minimum and maximum of its range, all parsed
	/// as integers.
	/// </summary>
	class GameEventPrize {
		public GameEventPrize(int type, int quantity, int rangeMin, int rangeMax) {
			Type = type;
			Quantity = quantity;
			RangeMin = rangeMin;
			RangeMax = rangeMax;
		}

		public int Type { get; private set; }
		public int Quantity { get; private set; }
		public int RangeMin { get; private set; }
		public int RangeMax { get; private set; }
	}

	private readonly List<GameEventPrize>	_prizes;

	#region API

	public int				EventId { get; private set; }
	public DateTime			TimeStart { get; private set; }
	public DateTime			TimeEnd { get; private set; }
	public DateTime			TimeNow { get; private set; }
	public int				Cost { get; private set; }
	public string			Title { get; private set; }
	public string			SubTitle { get; private set; }
	public string			BannerName { get; private set; }
	public List<EHERO_TYPE>		AllowedHeroes { get; private set; }
	public List<EWORLD_TYPE>	AllowedBackgrounds { get; private set; }
	public int				PriorityOrder { get; private set; }

	/// <summary>
	/// Each of the four accessors returns -1 for an index outside 0..PrizesLength()-1 instead of
	/// throwing, so a stored value of -1 looks the same as a bad index.
	/// </summary>
	public int GetTypeAt(int index) {
		if (index < 0 || index >= _prizes.Count) 
			return -1;
		return _prizes[index].Type;
	}

	public int GetQuantityAt(int index) {
		if (index < 0 || index >= _prizes.Count)
			return -1;
		return _prizes[index].Quantity;
	}

	public int GetRangeMinAt(int index) {
		if (index < 0 || index >= _prizes.Count)
			return -1;
		return _prizes[index].RangeMin;
	}

	public int GetRangeMaxAt(int index) {
		if (index < 0 || index >= _prizes.Count)
			return -1;
		return _prizes[index].RangeMax;
	}

	public int PrizesLength() {
		return _prizes.Count;
	}

	#endregion API

	public GameEvent(
		int eventId, DateTime timeStart, DateTime timeEnd, DateTime timeNow, int cost, 
		string title, string subTitle, BDictionary prizes, string bannerName, 
		List<EHERO_TYPE> allowedHeroes, List<EWORLD_TYPE> allowedBackgrounds) {
		EventId				= eventId;
		TimeStart			= timeStart;
		TimeEnd				= timeEnd;
		TimeNow				= timeNow;
		Cost				= cost;
		Title				= title;
		SubTitle			= subTitle;
		BannerName			= bannerName;
		AllowedHeroes		= allowedHeroes;
		AllowedBackgrounds	= allowedBackgrounds;


		// The dictionary holds four keys per prize, so integer division gives the prize count: 8
		// entries give 2 prizes, and 9 entries also give 2 because the leftover entry is ignored.
		int prizeCount		= prizes.Count / 4;
		_prizes				= new List<GameEventPrize>();
		for (int i = 0; i < prizeCount; ++i) {
			// Keys are 1-based, so the prize at i = 0 reads prizetype1, prizequantity1,
			// prizerangemin1 and prizerangemax1; int.Parse throws if a value's text is not an
			// integer.
			int type		= int.Parse(prizes[_TYPE_PREFIX + ( i + 1 )].ToString());
			int quantity	= int.Parse(prizes[_QUANTITY_PREFIX + ( i + 1 )].ToString());
			int rangeMin	= int.Parse(prizes[_RANGE_MIN_PREFIX + ( i + 1 )].ToString());
			int rangeMax	= int.Parse(prizes[_RANGE_MAX_PREFIX + ( i + 1 )].ToString());
			_prizes.Add(new GameEventPrize(type, quantity, rangeMin, rangeMax));
		}
	}

	public GameEvent(BGameEvent gameEvent) 
		: this(gameEvent.eventID, gameEvent.timeStart, gameEvent.timeEnd, gameEvent.timeNow, gameEvent.cost, 
			 gameEvent.title, gameEvent.subtitle, gameEvent.prizes, gameEvent.bannerName, gameEvent.allowedHeroes, gameEvent.allowedBackgrounds) {
		// PriorityOrder is set only here, so events built with the main constructor keep 0.
		PriorityOrder = gameEvent.priorityOrder;
	}
}
