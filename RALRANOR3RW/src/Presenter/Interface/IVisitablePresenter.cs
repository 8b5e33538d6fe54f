/*
 * Lets a presenter hand its data to a visitor through AcceptVisitor.
 */
namespace RALRANOR_3RW.Presenter.Interface
{
    public interface IVisitablePresenter
    {
        void AcceptVisitor(IPresenterVisitor visitor);
    }
}
