/*
 * A typed JSON value that also serves as a ref: the ref text and the inline data share the single
 * Value node. Set stores a primitive or an enum and tags enums and null, and InnerJsonValue falls
 * back to RawData when Value is absent.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Solteto.Pipeline.Json.Serialization;

namespace Solteto.Pipeline.Json.Types;

/// <summary>
/// A data value that can either be a reference to another file, or inline data.
/// </summary>
internal class JsonPipelineValue : JsonRef
{
    /// <summary>
    /// Ignored so no separate ref key is written; reading returns the text of Value, and writing
    /// replaces Value with a string node.
    /// </summary>
    [JsonIgnore] public override string Ref { get => this.Get(); set => this.Value = JsonValue.Create(value); }

    public string Type { get; set; }

    /// <summary>
    /// ENUM for Enum data type, null for all others.
    /// </summary>
    public string SubType { get; set; }

    [JsonInclude] private JsonValue? Value { get; set; }
    public JsonNode RawData { get; set; }

    [JsonIgnore] public JsonNode InnerJsonValue => this.Value ?? this.RawData;

    public void Deconstruct(out string type, out string value, out string subType)
    {
        type = this.Type;
        value = this.Get();
        subType = this.SubType;
    }

    public string Get() => this.Value.ToString();

    public T? Get<T>() => JsonConverter.Convert<T>(this.Value!);
    
    public void Set(object value)
    {
        if (value is null)
        {
            // Null clears Value and is tagged NULL.
            this.Value = null;
            this.Type = "NULL";
            return;
        }

        // An enum is stored by member name, with its full type name as Type and ENUM as SubType,
        // so Color.Red stores Red.
        if (value is Enum @enum)
        {
            this.SubType = "ENUM";
            this.Value = JsonValue.Create(@enum.ToString());
            this.Type = value.GetType().FullName;
            return;
        }

        // Other primitives set only Value and leave Type for the caller to set; any other type
        // throws.
        this.Value = value switch
        {
            string s => JsonValue.Create(s),
            DateTime dateTime => JsonValue.Create(dateTime),
            DateTimeOffset dateTimeOffset => JsonValue.Create(dateTimeOffset),
            Guid guid => JsonValue.Create(guid),
            bool boolean => JsonValue.Create(boolean),
            byte b => JsonValue.Create(b),
            char c => JsonValue.Create(c),
            decimal dec => JsonValue.Create(dec),
            double d => JsonValue.Create(d),
            float f => JsonValue.Create(f),
            int i => JsonValue.Create(i),
            short s => JsonValue.Create(s),
            uint u => JsonValue.Create(u),
            ushort u => JsonValue.Create(u),
            sbyte s => JsonValue.Create(s),
            ulong u => JsonValue.Create(u),
            long l => JsonValue.Create(l),
            _ => throw new ArgumentOutOfRangeException(nameof(value), value.GetType().Name)
        };
    }
}
