/*
 * Extends FluentValidation's validator so rule code can reach a unit of work, and optionally an
 * extra model, while a validation runs. Any failed result is turned into a RuleViolationException
 * that carries the failures. The unit of work sits in a field only for the span of one Validate
 * call, so rules must read it during validation and not keep it.
 */
using FluentValidation;
using FluentValidation.Results;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Exceptions;

namespace GalraVia.Business
{
    public class AbstractValidator<T> : global::FluentValidation.AbstractValidator<T>
    {
        /// <summary>
        /// Set by Validate(instance, uow) just before the base rules run, and reset to null right
        /// after.
        /// </summary>
        protected IUnitOfWork _uow;
        /// <summary>
        /// Filled only by the generic overload before it validates; no method here clears it.
        /// </summary>
        protected object _model;

        public virtual ValidationResult Validate(T instance, IUnitOfWork uow)
        {
            this._uow = uow;
            ValidationResult validationResult = base.Validate(instance);
            this._uow = null;
            return validationResult;
        }

        public virtual void ValidateAndThrowRuleViolationException(T instance, IUnitOfWork uow)
        {
            ValidationResult validationResult = this.Validate(instance, uow);
            if (!validationResult.IsValid)
            {
                throw new RuleViolationException(validationResult.Errors);
            }
        }

        public virtual void ValidateAndThrowRuleViolationException<TModel>(T instance, IUnitOfWork uow, TModel model)
        {
            this._model = model;
            ValidationResult validationResult = this.Validate(instance, uow);
            if (!validationResult.IsValid)
            {
                throw new RuleViolationException(validationResult.Errors);
            }
        }

        public virtual void ValidateAndThrowRuleViolationException(T instance)
        {
            ValidationResult validationResult = base.Validate(instance);
            if (!validationResult.IsValid)
            {
                throw new RuleViolationException(validationResult.Errors);
            }
        }
    }
}
