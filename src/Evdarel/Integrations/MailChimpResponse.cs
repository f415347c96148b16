/*
 * Holds the status code of a subscribe attempt and its message, either the reply text or a
 * localized error.
 */
namespace Evdarel.Integrations
{
public class MailChimpResponse
{
public enum ResponseCode : int
{
OK=0,
AlreadySubscribed=100,
ServerError=101
}

public ResponseCode Code {get;set;}
public string Message { get; set; }
}
}
