/*
 * Wires plugin-wide subscriptions into one CompositeDisposable so that a single Dispose releases
 * them all. The static fields read PluginContext once, when the class is first used, so
 * PluginContext must be ready before Subscribe is called.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using Resto.Front.Api.Data.Organization;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.Extensions
{
  /// <summary>
  /// Extension for subscribing events
  /// </summary>
  internal static class SubscriptionExtension
  {
    private static readonly IOperationService operationService = PluginContext.Operations;
    private static readonly INotificationService notificationService = PluginContext.Notifications;

    /// <summary>
    /// Subscribing events
    /// </summary>
    internal static void Subscribe(this CompositeDisposable subscriptions)
    {
      // Adding the container lets Unsubscribe dispose it together with the event subscriptions.
      subscriptions.Add(DIContainer.Instance);

      // Both the culture and the UI culture are set to the notification's new culture.
      subscriptions.Add(notificationService.CurrentCultureChanged.Subscribe(
        xc => { ReinitializeCultureSubscribe(xc.newCulture, xc.newCulture); }));
    }

    /// <summary>
    /// Reinitilizate Current culture
    /// </summary>
    private static void ReinitializeCultureSubscribe(CultureInfo culture = null, CultureInfo uiCulture = null)
    {
      // Falls back to the host terminal settings only when both arguments are null.
      if (culture is null && uiCulture is null)
      {
        var settings = operationService.GetHostTerminalSettings();
        culture = settings.Culture;
        uiCulture = settings.UICulture;
      }

      CultureInfo.CurrentCulture = culture;
      CultureInfo.CurrentUICulture = uiCulture;
      // The default thread cultures make threads started after this point use the same cultures.
      CultureInfo.DefaultThreadCurrentCulture = culture;
      CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
    }

    /// <summary>
    /// Unsubscribing events
    /// </summary>
    internal static void Unsubscribe(this CompositeDisposable subscriptions)
    {
      // The null-conditional call makes this safe on a null composite. Once disposed, the
      // composite disposes anything added to it later right away.
      subscriptions?.Dispose();
    }
  }
}
