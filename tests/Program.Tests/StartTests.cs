using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartCreatesSavesAndReloadsTheUser()
    {
        TestGame.Start();
        TestGame.Run(0.2f);
        Assert.True(PlayerPrefs.HasKey("user_state"));
        Assert.Equal("en", TestGame.Get<UserState>().language);
        Assert.True(SceneManager.GetSceneByName("02_FoxIntro").IsValid());
        TestGame.AssertNoErrors();
    }
}
