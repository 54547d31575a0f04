/*
 * Content exception whose message says that a JSON Ref does not exist.
 */
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Exception;

public class ContentRefException(JsonRef jsonRef) : Solteto.Pipeline.Exception.ContentException("Ref \"" + jsonRef.Ref + "\" does not exist.");
