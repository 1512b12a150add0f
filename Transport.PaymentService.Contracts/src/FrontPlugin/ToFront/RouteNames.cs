namespace Transport.PaymentService.Contracts.FrontPlugin.ToFront
{
    /// <summary>
    /// Ожидается, что у плагина будут методы внешних вебхуков, имеющих соответсвующие роуты
    /// Эти роуты могут быть произвольными, но мы стандартизируем их в данном классе
    /// </summary>
    public class RouteNames
    {
        /// <summary>
        /// Метод внешних вебхуков, которые бы получали изменения от платежного провайдера
        /// </summary>
        public const string PaymentsExternalWebhook = @"Payments_ExternalWebhook";
    }
}
