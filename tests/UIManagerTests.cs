/*
 * Checks UIManager's stack and visibility rules on real form prefabs: each test resets the engine,
 * shows forms in a set order and then reads IsDiscover, the top pop-up and the shown forms. Tests
 * that change a prefab's settings do so on the loaded Resources object before showing it, so the
 * form built from it takes the changed mode.
 */
using System;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Config;
using UnityEngine;
using Xunit;

// UIManager's show/hide rules, on real forms loaded as the game loads them (blank prefabs from Resources/UI).
// UIExitForm and UIConfirmForm are PopUp forms shown ReverseChange (BaseForm's defaults); UIMenuForm is shown Normal.
[Collection("Boot")]
public class UIManagerTests
{
    [Fact]
    public void StackedFormCoversTheTopOneAndHidingItDiscoversItAgain()
    {
        Engine.Reset();
        var ui = UIManager.Instance;
        ui.ShowForm(UIFormId.UIExitForm);
        var below = ui.GetForm(UIFormId.UIExitForm);
        ShowConfirm(ui);
        var top = ui.GetForm(UIFormId.UIConfirmForm);

        // The confirm pop-up covers the exit form below it, and hiding the confirm makes the exit
        // form the top and discovered again.
        Assert.False(below.IsDiscover);
        Assert.Same(top, ui.GetTopPopUpForm());
        Assert.True(ui.HideForm(UIFormId.UIConfirmForm));
        Assert.Null(ui.GetShowForm(UIFormId.UIConfirmForm));
        Assert.True(below.IsDiscover);
        Assert.Same(below, ui.GetShowForm(UIFormId.UIExitForm));
        Assert.Same(below, ui.GetTopPopUpForm());
    }

    // BaseForm.OnFormHide disables the canvas and BaseForm.OnFormDiscover enables it again, so the forms a HideOther form
    // hid show again after it closes (UIManager.ExitFormsAndDisplayOther only calls OnFormDiscover).
    [Fact]
    public void HideOtherFormHidesTheShownFormsAndHidingItShowsThemAgain()
    {
        Engine.Reset();
        var prefab = Resources.Load<GameObject>("UI/UIExitForm").GetComponent<BaseForm>();
        prefab.FormType = UIFormType.Normal;
        prefab.ShowMode = UIShowFormMode.HideOther;
        var ui = UIManager.Instance;
        ui.ShowForm(UIFormId.UIMenuForm);
        var other = ui.GetForm(UIFormId.UIMenuForm);

        ui.ShowForm(UIFormId.UIExitForm);
        Assert.False(other.IsDiscover);
        Assert.False(other.FormCanvas.enabled);

        ui.HideForm(UIFormId.UIExitForm);
        Assert.Null(ui.GetShowForm(UIFormId.UIExitForm));
        Assert.True(other.IsDiscover);
        Assert.True(other.FormCanvas.enabled);
    }

    [Fact]
    public void ClearStackFormEmptiesThePopUpStack()
    {
        Engine.Reset();
        // With IsClearStack set, showing the confirm form empties the pop-up stack first, so the
        // exit form under it is no longer shown and hiding the confirm leaves the stack empty.
        Resources.Load<GameObject>("UI/UIConfirmForm").GetComponent<BaseForm>().IsClearStack = true;
        var ui = UIManager.Instance;
        ui.ShowForm(UIFormId.UIExitForm);
        ShowConfirm(ui);

        Assert.Null(ui.GetShowForm(UIFormId.UIExitForm));
        ui.HideForm(UIFormId.UIConfirmForm);
        Assert.True(ui.IsStackClear());
    }

    [Fact]
    public void StackedFormShownAgainComesToTheTopOnceAndOneHideClosesIt()
    {
        Engine.Reset();
        var ui = UIManager.Instance;
        ui.ShowForm(UIFormId.UIExitForm);
        ShowConfirm(ui);
        var confirm = ui.GetForm(UIFormId.UIConfirmForm);
        // Showing the exit form again while it is below the confirm moves it to the top instead of
        // adding a second entry, so one hide removes it.
        ui.ShowForm(UIFormId.UIExitForm);

        Assert.Same(ui.GetForm(UIFormId.UIExitForm), ui.GetTopPopUpForm());
        Assert.False(confirm.IsDiscover);
        ui.HideForm(UIFormId.UIExitForm);
        Assert.Null(ui.GetShowForm(UIFormId.UIExitForm));
        Assert.True(confirm.IsDiscover);
        ui.HideForm(UIFormId.UIConfirmForm);
        Assert.True(ui.IsStackClear());
    }

    private static void ShowConfirm(UIManager ui)
    {
        // Both callbacks do nothing, because these tests check only stacking and not button
        // handling.
        Action none = () => { };
        ui.ShowForm(UIFormId.UIConfirmForm, "text", "OK", "Cancel", none, none);
    }
}
