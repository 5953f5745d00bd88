/*
 * Login provider contract: log in, expose the login ID and state, and return friends through a
 * callback with a string-to-string dictionary. It also covers sharing, entering and saving string
 * data.
 */
using System.Collections.Generic;
using System;

public interface ILoginService
{
    void Login();
    string loginID { get; }
    void RequestFriends(Action<Dictionary<string, string>> friendsInfo);
    bool isLoggedIn { get; }
    void Share();
    void Enter();
    void Save(string data);
}
