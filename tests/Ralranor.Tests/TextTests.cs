using System.Reflection;
using RALRANOR_3RW;
using RALRANOR_3RW.Data;
using RALRANOR_3RW.Model;
using RALRANOR_3RW.Presenter;
using RALRANOR_3RW.Presenter.Interface;
using RALRANOR_3RW.ViewAbstraction;
using Xunit;

namespace Ralranor.Tests
{
    /// <summary>
    /// The English texts (Properties/Language.resx) as the program reads them: a notification
    /// whose id has no text throws, and the texts that callers format or cut must keep what they
    /// are given.
    /// </summary>
    public class TextTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Every notification id declared in NotificationMessage.</summary>
        public static TheoryData<string> NotificationIds()
        {
            var ids = new TheoryData<string>();
            foreach (var field in typeof(NotificationMessage).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                ids.Add((string)field.GetValue(null));
            }
            return ids;
        }

        /// <summary>The factories that put arguments into their message.</summary>
        public static TheoryData<string> FactoriesWithArguments()
        {
            var names = new TheoryData<string>();
            foreach (var method in typeof(NotificationMessage).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (method.ReturnType == typeof(NotificationMessage) &&
                    method.GetParameters().Any(p => p.ParameterType == typeof(string) || p.ParameterType == typeof(int)))
                {
                    names.Add(method.Name);
                }
            }
            return names;
        }

        /// <summary>
        /// The ids chosen by platform (the Windows texts of the "no suitable motor" family) have no
        /// factory that reaches them here, so each id is built the way the factories build it, with
        /// all five arguments.
        /// </summary>
        [Theory]
        [MemberData(nameof(NotificationIds))]
        public void EveryNotificationIdHasItsText(string id)
        {
            var message = (NotificationMessage)typeof(NotificationMessage).GetConstructors(Private).Single()
                .Invoke(new object[] { NotificationType.Error, id, "", "a0", "a1", "a2", "a3", "a4", null });

            Assert.False(string.IsNullOrWhiteSpace(message.Message));
        }

        /// <summary>
        /// Each argument a factory hands to its message shows in the text: a text lacking one of
        /// the placeholders its callers fill would drop a value, limit or unit.
        /// </summary>
        [Theory]
        [MemberData(nameof(FactoriesWithArguments))]
        public void FactoryArgumentsAllShowInTheText(string factory)
        {
            var method = typeof(NotificationMessage).GetMethod(factory);
            var arguments = method.GetParameters()
                .Select(p => p.ParameterType == typeof(string) ? "<" + p.Name + ">" : p.ParameterType == typeof(int) ? (object)987 : true)
                .ToArray();

            var message = (NotificationMessage)method.Invoke(null, arguments);

            var text = message.Message;
            for (var i = 0; i < 5; i++)
            {
                var argument = (string)typeof(NotificationMessage).GetField("arg" + i, Private).GetValue(message);
                if (!string.IsNullOrEmpty(argument))
                {
                    Assert.Contains(argument, text);
                }
            }
        }

        /// <summary>
        /// The control supply range reuses the AC 230 V text with "230 V" cut out.
        /// </summary>
        [Fact]
        public void VoltageRangeKeepsThePrefixOfTheAc230VText()
        {
            Assert.Equal("AC 200 - 240 V", VoltageRange.Create(200, 240, "").ToString());
        }

        /// <summary>
        /// Each way through an import names the motor by its whole article number: imported, found
        /// already stored, or its number taken by another motor (shown while the form is offered).
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public async Task ImportNoticesNameTheWholeArticleNumber(bool stored, bool numberTaken)
        {
            var motor = new Motor(MetricSystem.SI) { OrderNo = "1LE1001-1CB2 {0}", IsUserDefined = true, Id = Guid.NewGuid() };
            var store = new MotorStore { Stored = stored, NumberTaken = numberTaken, Motor = motor };

            var result = await new ImportService<Motor>(store, store).ImportItem(motor, store);

            var notice = numberTaken ? store.Shown : result.NotificationMessage;
            Assert.Contains(motor.OrderNo, notice.Message);
        }

        /// <summary>
        /// The custom motor file, the motor form and the user, as ImportService meets them; the form
        /// is cancelled.
        /// </summary>
        private sealed class MotorStore : IWritableRepository<Motor>, IItemCreationService<Motor>, IUserInteractionService
        {
            public bool Stored;
            public bool NumberTaken;
            public Motor Motor;
            public NotificationMessage Shown;

            public bool IsReadOnly => false;
            public bool PrimaryKeyAvailable(string primaryKey) => !NumberTaken;
            public void Add(Motor item) { }
            public bool Contains(Motor item, IEqualityComparer<Motor> comparer = null) => Stored;
            public void Delete(string primaryKey) { }
            public void Update(string primaryKey, Motor item) { }
            public Motor GetById(Guid id) => Motor;
            public Motor GetByComparer(Motor item, IEqualityComparer<Motor> comparer = null) => Motor;

            public Task<FormResult<Motor>> CreateItem(FormType type, Motor currentItem, double coupledItemSpeed = double.NaN, bool isSelected = false)
                => Task.FromResult(new FormResult<Motor>(ResultState.Cancel));

            public void ShowNotification(NotificationMessage notification) => Shown = notification;
            public void ShowMessageBox(string title, string msg) { }
            public void AskYesOrNo(string titleText, string msgText, Action okAction = null, Action cancelAction = null) { }
            public string GetOpenFilePath(string folderPath, string filter) => null;
            public string GetSaveFilePath(string folderPath, string filter, string suggestedFileName) => null;
        }
    }
}
