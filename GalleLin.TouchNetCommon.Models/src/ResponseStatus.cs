/*
 * Declares two model classes, both without members.
 */
namespace GalleLin.TouchNetCommon.Models;

public class ResponseStatus
{
}

public class ResponseStatusResult
{
}
