/*
 * Declares the service environment, user registration states and HTTP verbs.
 */
using System;

internal enum Environment { SANDBOX, LIVE };

internal enum UserStatus
{
    USER_REGISTERED,
    USER_BLOCKED,
    USER_NOT_REGISTERED
}

internal enum HttpMethod
{
    GET,
    POST
}
