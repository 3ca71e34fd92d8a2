/*
 * The property bag that server requests and replies are made of: the typed classes (…Options, BHero,
 * BPlayerScore …) keep their members in it under the member's name, so it is sent as it is and a
 * reply's JSON object reads back through the same members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class BDictionary : Dictionary<string, object> {

	public BDictionary() {

	}

	public BDictionary(IDictionary data) {
		if (data == null)
			return;

		foreach (DictionaryEntry entry in data)
			this[entry.Key.ToString()] = entry.Value;
	}

	public void SetProperty(string key, object value) {
		this[key] = value;
	}

	public string GetString(string key) {
		return Get<string>(key);
	}

	public int GetInt(string key) {
		return Get<int>(key);
	}

	public BDictionary GetDictionary(string key) {
		return Get<BDictionary>(key);
	}

	public List<T> GetList<T>(string key) {
		return Get<List<T>>(key);
	}

	/// <summary>
	/// The value under key as T (default when missing). A JSON value (long, double, string, dictionary,
	/// list) is converted; a converted list or dictionary is kept in its place, so changes to it stay.
	/// </summary>
	public T Get<T>(string key) {
		object value;
		if (!TryGetValue(key, out value) || value == null)
			return default(T);
		if (value is T)
			return (T)value;

		T converted = (T)Convert(value, typeof(T));
		if (converted is ICollection)
			this[key] = converted;
		return converted;
	}

	private static object Convert(object value, Type type) {
		if (value == null || type.IsInstanceOfType(value))
			return value;
		if (type.IsEnum)
			return Enum.ToObject(type, System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
		if (type == typeof(DateTime))
			return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		if (typeof(BDictionary).IsAssignableFrom(type))
			return Activator.CreateInstance(type, (IDictionary)value);
		if (typeof(IList).IsAssignableFrom(type)) {
			Type itemType = type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object item in (IEnumerable)value)
				list.Add(Convert(item, itemType));
			return list;
		}
		return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
