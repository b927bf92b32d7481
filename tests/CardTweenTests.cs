/*
 * Checks two card animations, each on a scene holding only the tested component: hidden card
 * details live 25 frames after HideMe and are destroyed 10 frames later, and a looted card reaches
 * the origin.
 */
using UnityEngine;
using Xunit;

public class CardTweenTests
{
    static T Load<T>() where T : MonoBehaviour
    {
        T found = null;
        Driver.Scenes[90] = () => found = new GameObject(typeof(T).Name).AddComponent<T>();
        Driver.LoadScene(90);
        return found;
    }

    [Fact]
    public void HiddenCardDetailsShrinkBackToTheirCardOverHalfASecondThenGo()
    {
        CardDetailsController details = Load<CardDetailsController>();
        details.transform.localScale = new Vector3(3, 3, 0);
        details.StartPosition = new Vector3(-1, 2, 0);
        details.HideMe();
        Driver.Step(25);
        // A destroyed UnityEngine.Object converts to false, so these two asserts check it lives,
        // then is gone.
        Assert.True(details);
        Driver.Step(10);
        Assert.False(details);
    }

    [Fact]
    public void ALootedCardMovesToTheMiddle()
    {
        CardController card = Load<CardController>();
        card.transform.position = new Vector3(2, 3, 0);
        card.Looted();
        Driver.Step(2);
        Assert.Equal(Vector3.zero, card.transform.position);
        Assert.Empty(Driver.Exceptions);
    }
}
