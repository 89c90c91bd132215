// Stand-in for the GameSparks SDK's core types: GS (connection state), GSData (a JSON object with
// typed getters), GSEnumerable, and the typed request/response bases that talk to GameSparksServer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameSparks.Core
{
    public static class GS
    {
        public static bool Available { get; internal set; }
        public static Action<bool> GameSparksAvailable;
    }

    public class GSData
    {
        static GSData()
        {
            JsonMapper.RegisterExporter<GSData>((d, w) => JsonMapper.ToJson(d.BaseData, w));
        }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = data;
        }

        public IDictionary<string, object> BaseData { get; private set; }
        public string JSON { get { return JsonMapper.ToJson(BaseData); } }

        public bool ContainsKey(string key) { return BaseData.ContainsKey(key); }
        object Get(string key) { object v; return BaseData.TryGetValue(key, out v) ? v : null; }
        public string GetString(string key) { return Get(key) as string; }
        public int? GetInt(string key) { return Get(key) == null ? null : Convert.ToInt32(Get(key)); }
        public long? GetLong(string key) { return Get(key) == null ? null : Convert.ToInt64(Get(key)); }
        public double? GetDouble(string key) { return Get(key) == null ? null : Convert.ToDouble(Get(key)); }
        public bool? GetBoolean(string key) { return Get(key) as bool?; }
        public GSData GetGSData(string key) { return Get(key) as GSData; }
        public List<GSData> GetGSDataList(string key) { return (Get(key) as IList)?.OfType<GSData>().ToList(); }

        // What the client reads off the wire: JSON objects become GSData, numbers long or double.
        internal static GSData Parse(string json) { return (GSData)From(JsonMapper.ToObject(json)); }

        static object From(JsonData j)
        {
            if (j == null) return null;
            if (j.IsObject) return new GSData(j.Keys.ToDictionary(k => k, k => From(j[k])));
            if (j.IsArray) return Enumerable.Range(0, j.Count).Select(i => From(j[i])).ToList();
            if (j.IsString) return (string)j;
            if (j.IsBoolean) return (bool)j;
            if (j.IsDouble) return (double)j;
            return (long)j;
        }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        List<T> items;
        public GSEnumerable(IEnumerable<T> items) { this.items = items.ToList(); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GSTypedResponse
    {
        public GSData BaseData { get; internal set; }
        public IDictionary<string, object> JSONData { get { return BaseData.BaseData; } }
        public bool HasErrors { get { return BaseData.ContainsKey("error"); } }
        public GSData Errors { get { return BaseData.GetGSData("error"); } }
        public GSData ScriptData { get { return BaseData.GetGSData("scriptData"); } }

        protected GSEnumerable<T> List<T>(string key) where T : GSTypedResponse, new()
        {
            return new GSEnumerable<T>((BaseData.GetGSDataList(key) ?? new List<GSData>()).Select(d => new T { BaseData = d }));
        }
    }

    public class GSTypedRequest<T, R> where T : GSTypedRequest<T, R> where R : GSTypedResponse, new()
    {
        GSData request = new GSData(new Dictionary<string, object>());

        protected GSTypedRequest(string type) { request.BaseData["@class"] = type; }

        protected T Set(string key, object value)
        {
            request.BaseData[key] = value;
            return (T)this;
        }

        public void Send(Action<R> callback)
        {
            GameSparksServer.Send(request, d => callback(new R { BaseData = d }));
        }
    }
}
