namespace Transport.PaymentService.Contracts.FrontPlugin.FromFront
{
    /// <summary>
    /// Ожидается, что у плагина будут методы, имеющие соответсвующие роуты
    /// Эти роуты могут быть произвольными, но мы стандартизируем их в данном классе
    /// 
    /// Вообще, по классике перечисления в конце сервиса, но тут решили перечисления оставить как есть, для совместимости с существующими плагинами.
    /// </summary>
    public class RouteNames
    {
        /// <summary>
        /// Метод для проверки доступности внешнего сервиса отвечающего за оплату
        /// В случае плохого ответа - либо по http, либо несуществующий платеж или еще какая беда, метод должен вернуть <see cref="CheckAliveResponse"/> со статусом не алив
        /// Если все хорошо, то сервис возвращает <see cref="CheckAliveResponse"/> со статусом алив = true
        /// </summary>
        public const string CheckAlive = @"PluginsPayments/CheckAlive";

        /// <summary>
        /// Метод для получения информации о платеже, без возможности его создания
        /// </summary>
        public const string GetPaymentInfo = @"PluginsPayments/GetPaymentInfo";

        /// <summary>
        /// Метод для создания внешнего платежа для указанной организации
        /// </summary>
        public const string CreatePayment = @"PluginsPayments/CreatePayment";

        /// <summary>
        /// Метод для подтверждения внешнего платежа для указанной организации
        /// </summary>
        public const string ConfirmPayment = @"PluginsPayments/ConfirmPayment";

        /// <summary>
        /// Метод для отмены внешнего платежа для указанной организации
        /// </summary>
        public const string CancelPayment = @"PluginsPayments/CancelPayment";
        
        /// <summary>
        /// Метод для создания возврата во внешней системе.
        /// </summary>
        public const string RefundPayment = @"PluginsPayments/RefundPayment";

        /// <summary>
        /// Метод для получения информации о возврате
        /// </summary>
        public const string GetRefundInfo = @"PluginsPayments/GetRefundInfo";

        /// <summary>
        /// Метод для просмотра перечня терминалов, подключенных к веб-хукам -
        /// чтобы опрашивать её статус, чтобы подсвечивать не работающие
        /// </summary>
        public const string ListTerminals = @"PluginsPayments/ListTerminals";
    }
}
