// Stand-in for JsonFx: JsonReader and JsonWriter handing on to System.Text.Json (fields included, byte[] as number arrays).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
		}
	}

	public static class JsonWriter
	{
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
			Converters = { new ByteArrayConverter() }
		};

		public static string Serialize(object data)
		{
			return JsonSerializer.Serialize(data, data == null ? typeof(object) : data.GetType(), Options);
		}
	}

	class ByteArrayConverter : JsonConverter<byte[]>
	{
		public override byte[] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			if (reader.TokenType != JsonTokenType.StartArray)
				throw new JsonException("expected an array of numbers");
			var bytes = new List<byte>();
			while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
				bytes.Add(reader.GetByte());
			return bytes.ToArray();
		}

		public override void Write(Utf8JsonWriter writer, byte[] value, JsonSerializerOptions options)
		{
			writer.WriteStartArray();
			foreach (byte b in value)
				writer.WriteNumberValue(b);
			writer.WriteEndArray();
		}
	}
}
