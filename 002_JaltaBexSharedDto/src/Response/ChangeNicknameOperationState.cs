namespace JaltaBex.Shared.Dto.Response
{
    /// <summary>
    /// Result of a nickname change.
    /// </summary>
    public enum ChangeNicknameOperationState
    {
        Done = 0,
        ErrorName,
        ResourcesNotEnought
    }
}
