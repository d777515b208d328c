/// <summary>
/// A key's UUID as the TSS passes it by value; Module's signatures take it and read no field.
/// </summary>
public struct tdTSS_UUID
{
}

/// <summary>
/// Validation data that a TSS call returns through a pointer; Module's bodies never write it.
/// </summary>
public struct tdTSS_VALIDATION
{
}
